// Stand-in for NIFCLOUD mobile backend's NCMBObject: an object of a class on the ranking server kept on this
// machine (see NCMBSettings). The first save gives it an ObjectId; a save with an ObjectId updates that object.
// Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.IO;

namespace NCMB
{
	public class NCMBObject
	{
		readonly Dictionary<string, object> fields = new Dictionary<string, object> ();

		public string ClassName { get; private set; }

		public string ObjectId { get; set; }

		public NCMBObject (string className)
		{
			ClassName = className;
		}

		public object this [string key] {
			get { return fields [key]; }
			set { fields [key] = value; }
		}

		public void SaveAsync ()
		{
			SaveAsync (null);
		}

		public void SaveAsync (NCMBCallback callback)
		{
			NCMBException error = Save ();
			if (callback != null) {
				callback (error);
			}
		}

		NCMBException Save ()
		{
			NCMBException error = NCMBSettings.CheckNetwork ();
			if (error != null) {
				return error;
			}
			Dictionary<string, object> stored;
			if (string.IsNullOrEmpty (ObjectId)) {
				ObjectId = Guid.NewGuid ().ToString ("N").Substring (0, 16);
				stored = new Dictionary<string, object> ();
			} else {
				if (!File.Exists (PathOf (ObjectId))) {
					return new NCMBException ("E404001", "No data available: " + ClassName + "/" + ObjectId);
				}
				stored = NCMBSettings.ReadObject (PathOf (ObjectId));
			}
			foreach (KeyValuePair<string, object> pair in fields) {
				stored [pair.Key] = pair.Value;
			}
			NCMBSettings.WriteObject (PathOf (ObjectId), stored);
			return null;
		}

		string PathOf (string objectId)
		{
			return Path.Combine (NCMBSettings.ClassFolder (ClassName), objectId + ".json");
		}
	}
}
