// Stand-in for NIFCLOUD mobile backend's NCMBQuery: a search over the objects of one class kept on this machine
// (see NCMBSettings). Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.IO;

namespace NCMB
{
	public class NCMBQuery<T> where T : NCMBObject
	{
		readonly string className;
		readonly List<Func<Dictionary<string, object>, bool>> conditions = new List<Func<Dictionary<string, object>, bool>> ();

		public NCMBQuery (string theClassName)
		{
			className = theClassName;
		}

		/// key の値が value より大きいオブジェクト（数どうし、または文字列どうしで比べる）
		public NCMBQuery<T> WhereGreaterThan (string key, object value)
		{
			conditions.Add (fields => {
				object v;
				return fields.TryGetValue (key, out v) && Compare (v, value) > 0;
			});
			return this;
		}

		public void CountAsync (NCMBCountCallback callback)
		{
			NCMBException error = NCMBSettings.CheckNetwork ();
			int count = 0;
			string folder = NCMBSettings.ClassFolder (className);
			if (error == null && Directory.Exists (folder)) {
				foreach (string path in Directory.GetFiles (folder, "*.json")) {
					Dictionary<string, object> fields = NCMBSettings.ReadObject (path);
					if (conditions.TrueForAll (c => c (fields))) {
						count++;
					}
				}
			}
			if (callback != null) {
				callback (count, error);
			}
		}

		// 比べられない組み合わせは 0（一致しない）
		static int Compare (object a, object b)
		{
			if (a is string && b is string) {
				return string.CompareOrdinal ((string)a, (string)b);
			}
			if (IsNumber (a) && IsNumber (b)) {
				return Convert.ToDouble (a).CompareTo (Convert.ToDouble (b));
			}
			return 0;
		}

		static bool IsNumber (object o)
		{
			return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint
				|| o is long || o is ulong || o is float || o is double || o is decimal;
		}
	}
}
