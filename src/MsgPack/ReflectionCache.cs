namespace MsgPack {
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///    Provides cache capability for reflection on runtime only for later read.
    /// </summary>
    public static class ReflectionCache {
        /// <summary>
        /// Every access goes through lock on this dictionary, since Lookup can run from several
        /// threads at once.
        /// </summary>
        static Dictionary< Type, ReflectionCacheEntry > _cache;
        static ReflectionCache() {
            _cache = new Dictionary< Type, ReflectionCacheEntry >();
        }

        /// <summary>
        ///     Lookup <see cref="ReflectionCacheEntry"/> for specified <see cref="Type"/>.
        /// </summary>
        /// <param name="type">The type to be inspected.</param>
        /// <returns>
        ///     <see cref="ReflectionCacheEntry"/> which caches inspected result for specified <paramref name="type"/>.
        ///     This will not be <c>null</c>.
        /// </returns>
        public static ReflectionCacheEntry Lookup( Type type ) {
            // The entry is built outside the lock, so two threads missing the same type may both
            // build one; the later write wins and an earlier caller keeps its own equal copy.
            ReflectionCacheEntry cache;
            lock(_cache) {
                if(_cache.TryGetValue(type, out cache)) {
                    return cache;
                }
            }

            cache = new ReflectionCacheEntry(type);
            lock(_cache) {
              // Indexer assignment rather than Add, so a concurrent insert of the same type
              // overwrites instead of throwing.
              _cache[type] = cache;
            }
            return cache;
        }
        /// <summary>
        ///   Remove inspection cache for specified type.
        /// </summary>
        /// <param name="type"><see cref="Type"/> to be removed from cache. If the type is not cached, this method does nothing.</param>
        public static void RemoveCache( Type type ) {
            lock(_cache) {
                _cache.Remove( type );
            }
        }

        /// <summary>
        ///   Clear all inspection cache.
        /// </summary>
        public static void Clear() {
            lock(_cache) {
                _cache.Clear();
            }
        }
    }
}
