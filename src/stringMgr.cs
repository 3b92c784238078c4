/// <summary>
/// A singleton that returns the text for a key from rootJson["string"], in the column that
/// getLanguage picks.
/// </summary>
public class stringMgr
{
	private static stringMgr _instance;
	public static stringMgr instance
	{
		get
		{
			if (_instance == null)
				_instance = new stringMgr();
			return _instance;
		}
	}

	public string getJsonToStringData(string key)
	{
		return CDTables.rootJson["string"][key][globalGameData.getLanguage()].Value;
	}
}
