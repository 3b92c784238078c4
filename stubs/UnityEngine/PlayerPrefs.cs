// Stands in for Unity's engine API: UnityEngine.PlayerPrefs (a JSON file in the CARTOON_DUNGEON_DATA folder).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		internal static Dictionary<string, object> values;

		static string file { get { return Path.Combine(Application.dataFolder, "PlayerPrefs.json"); } }

		static Dictionary<string, object> all
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(file))
						foreach (JProperty p in JObject.Parse(File.ReadAllText(file)).Properties())
							values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : p.Value.Type == JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
				}
				return values;
			}
		}

		public static int GetInt(string key) { return all.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key, string defaultValue) { return all.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		/// <summary>
		/// This writes the file on every call, while Unity keeps the value in memory until Save or
		/// quit.
		/// </summary>
		public static void SetInt(string key, int value) { all[key] = value; Save(); }

		public static void DeleteAll() { all.Clear(); Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.dataFolder);
			File.WriteAllText(file, JsonConvert.SerializeObject(all, Formatting.Indented));
		}
	}
}
