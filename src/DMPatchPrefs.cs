/*
 * Keeps patch-related strings and ints in "DMPatchPrefs.json" under the persistent data path,
 * loading the file lazily on first access and writing it only on Save.
 */
using SimpleJSON = DMSimpleJSON;
public class DMPatchPrefs
{
	static private SimpleJSON.JSONClass _json = null;
	
	static void LoadDic()
	{
		string txt_data = DMFile.ReadAllText(DMString.persistentDataPath + "/" + "DMPatchPrefs.json");
		
		if(string.IsNullOrEmpty(txt_data))
			_json = new SimpleJSON.JSONClass();
		else
			_json = SimpleJSON.JSONNode.Parse(txt_data).AsObject;
	}
	
	static private SimpleJSON.JSONClass json{
		get{
			if(_json == null)
				LoadDic();
			
			return _json;
		}
	}

	public static void Save()
	{
		// Writes only once the file has been loaded, so Save before any access leaves it
		// untouched.
		if(_json != null)
		{
			DMFile.WriteAllText(DMString.persistentDataPath + "/" + "DMPatchPrefs.json", json.ToString());
		}
	}
	
	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}
	
	public static string GetString(string key, string def)
	{
		return json.ContainsKey(key)? json[key].Value : def;
	}
	
	public static void SetString(string key, string str)
	{
		json[key] = str;
	}
	
	public static int GetInt(string key)
	{
		// Missing keys return 0; stored values are strings parsed back here.
		return json.ContainsKey(key)? json[key].AsInt : 0;
	}
	
	public static void SetInt(string key, int val)
	{
		json[key] = val.ToString();
	}
}
