/*
 * Keeps a small key–value preference store in a JSON object that is persisted to
 * "DMDataPrefs.json" under the persistent data path. The object is read lazily on first access
 * through the json property, changed in memory by the Set and Delete calls, and written back only
 * when Save is called. Ints and floats are stored as strings and parsed again on read.
 * PlayerPrefsSaveConverter moves up to three save slots out of Unity PlayerPrefs into this store.
 */
using SimpleJSON = DMSimpleJSON;
public class DMDataPrefs
{
	/// <summary>
	/// Cached parsed document; null means the file has not been read yet, so the next access
	/// through json loads it.
	/// </summary>
	static private SimpleJSON.JSONClass _json = null;
	
	static private void LoadDic()
	{
		string txt_data = DMFile.ReadAllText(DMString.persistentDataPath + "/" + "DMDataPrefs.json");
		
		// A null or empty read starts a fresh, empty object instead of parsing.
		if(string.IsNullOrEmpty(txt_data))
			_json = new SimpleJSON.JSONClass();
		else
			_json = SimpleJSON.JSONNode.Parse(txt_data).AsObject;
	}
	
	static private SimpleJSON.JSONClass json{
		get{
			// Every public member goes through this getter, so the file is read at most once until
			// _json is set back to null.
			if(_json == null)
				LoadDic();
			
			return _json;
		}
	}

	public static bool HasKey(string key)
	{
		return json.ContainsKey(key);
	}

	public static bool DeleteKey(string key)
	{
		return json.RemoveKey(key);
	}

	public static void DeleteAll()
	{
		// Only the in-memory object is replaced; the file keeps its old contents until Save runs.
		_json = new SimpleJSON.JSONClass();
	}

	public static void Save()
	{
		// Writes the whole object, so any key set since loading is persisted together.
		DMFile.WriteAllText(DMString.persistentDataPath + "/" + "DMDataPrefs.json", json.ToString());
	}
	
	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public static string GetString(string key, string def)
	{
		// Missing keys return def; present keys return the stored text as is.
		return json.ContainsKey(key)? json[key].Value : def;
	}
	
	public static void SetString(string key, string str)
	{
		json[key] = str;
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}
	
	public static int GetInt(string key, int def)
	{
		// Values are stored as strings by SetInt, so AsInt parses them back here.
		return json.ContainsKey(key)? json[key].AsInt : def;
	}

	public static void SetInt(string key, int val)
	{
		json[key] = val.ToString();
	}

	public static float GetFloat(string key)
	{
		return GetFloat(key, 0.0f);
	}
	
	public static float GetFloat(string key, float def)
	{
		return json.ContainsKey(key)? json[key].AsFloat : def;
	}
	
	public static void SetFloat(string key, float val)
	{
		json[key] = val.ToString();
	}

	/// <summary>
	/// Moves slots 0 to 2 from PlayerPrefs into this store, and only when at least one slot has an
	/// id.
	/// </summary>
	public static void PlayerPrefsSaveConverter()
	{
		SimpleJSON.JSONNode saves = new SimpleJSON.JSONClass();
		bool isConvert = false;
		
		// The pre-increment makes i run 0, 1, 2.
		for(int i = -1; ++i < 3; )
		{
			string strSlot = "slot" + i;
			
			saves[strSlot]["id"] = UnityEngine.PlayerPrefs.GetString(strSlot + "/" + "id", string.Empty);
			if(!string.IsNullOrEmpty(saves[strSlot]["id"].Value))
				isConvert = true;
			try{
				// PlayerPrefs holds the name as Base64 of UTF-8 bytes; if decoding throws, the
				// name is left unset for that slot.
				saves[strSlot]["name"] = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(UnityEngine.PlayerPrefs.GetString(strSlot + "/" + "name", string.Empty)));
			}catch(System.Exception){}
			saves[strSlot]["lv"] = UnityEngine.PlayerPrefs.GetString(strSlot + "/" + "lv", string.Empty);
			saves[strSlot]["platform"] = UnityEngine.PlayerPrefs.GetString(strSlot + "/" + "platform", string.Empty);
		}
		
		// With no slot id found, PlayerPrefs is left untouched.
		if(!isConvert)
			return;
		
		// Clears every PlayerPrefs key, not just the slot keys; the slot values are already held
		// in saves.
		UnityEngine.PlayerPrefs.DeleteAll();
		UnityEngine.PlayerPrefs.Save();

		for(int i = -1; ++i < 3; )
		{
			string strSlot = "slot" + i;
			
			// Slots without an id are not written.
			if(string.IsNullOrEmpty(saves[strSlot]["id"].Value))
				continue;
			
			SetString(strSlot + "/" + "id", saves[strSlot]["id"].Value);
			try{
				// The name is encoded back to Base64, so the stored form matches what PlayerPrefs
				// held.
				SetString(strSlot + "/" + "name", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(saves[strSlot]["name"].Value)));
			}catch(System.Exception){}
			SetString(strSlot + "/" + "lv", saves[strSlot]["lv"].Value);
			SetString(strSlot + "/" + "platform", saves[strSlot]["platform"].Value);
		}
		
		// Persists the migrated slots to the JSON file.
		Save();
	}
}
