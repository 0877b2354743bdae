/*
 * Builds a map from names to FieldInfo for every public and non-public instance field of a type.
 * Names beginning with '<' are keyed by the text between that '<' and the first '>'. For example,
 * "<Id>x" is stored as "Id" and a plain "count" stays "count".
 */
namespace MsgPack {
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    ///    Cached reflection info for a type.
    /// </summary>
    public class ReflectionCacheEntry {
        private const BindingFlags FieldBindingFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField;

        public ReflectionCacheEntry( Type t ) {
            FieldInfo[] fields = t.GetFields( FieldBindingFlags );
            IDictionary<string, FieldInfo> fieldMap = new Dictionary<string, System.Reflection.FieldInfo>(fields.Length);

            FieldInfo field;
            for(int i = 0; i < fields.Length; i++) {
                field = fields[i];
                var name = field.Name;
                if(name[0] == '<') {
                    int closingPos;
                    // A '>' at index 1 gives an empty name, so "<>..." keeps its full name.
                    if((closingPos = name.IndexOf('>')) > 1) {
                        // remove properties' braket
                        name = name.Substring(1, closingPos-1);
                    }
                }
                // Fields with the same key overwrite one another, and the last field in GetFields
                // order wins.
                fieldMap[name] = field;
            }

            FieldMap = fieldMap;
        }

        public IDictionary<string, FieldInfo> FieldMap {
            get; private set;
        }
    }
}
