// Stand-in for NIFCLOUD mobile backend's settings component (the NiftySettingObj prefab) and its server:
// the ranking server is kept on this machine, one JSON file per object in DataFolder/ClassName/ObjectId.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace NCMB
{
	/// <summary>
	/// Has no application or client key, unlike NIFCLOUD mobile backend's NCMBSettings, which needs
	/// both to reach its server.
	/// </summary>
	public class NCMBSettings : MonoBehaviour
	{
		static string dataFolder;

		/// オブジェクトを保存するフォルダ（既定は Application.persistentDataPath + "/ncmb"）
		public static string DataFolder {
			get { return dataFolder ?? Application.persistentDataPath + "/ncmb"; }
			set { dataFolder = value; }
		}

		internal static string ClassFolder (string className)
		{
			return Path.Combine (DataFolder, className);
		}

		/// ネットに届かなければエラー、届けば null
		internal static NCMBException CheckNetwork ()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				return new NCMBException ("NetworkUnreachable", "The server cannot be reached: no network.");
			}
			return null;
		}

		internal static Dictionary<string, object> ReadObject (string path)
		{
			Dictionary<string, object> fields = new Dictionary<string, object> ();
			foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (path))) {
				fields [pair.Key] = ToValue (pair.Value);
			}
			return fields;
		}

		internal static void WriteObject (string path, Dictionary<string, object> fields)
		{
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllText (path, JsonSerializer.Serialize (fields));
		}

		static object ToValue (JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.String:
				return e.GetString ();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64 (out l)) {
					return l;
				}
				return e.GetDouble ();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			case JsonValueKind.Null:
				return null;
			default:
				return e.GetRawText ();
			}
		}
	}
}
