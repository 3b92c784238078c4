/*
 * Reads named files from the persistent data folder, giving null when a file is absent, and writes
 * the tables section of rootJson there, encrypted by MadCrypt. The constructor sets the static
 * instance.
 */
using System.IO;
using UnityEngine;
using Mad;

public class fileMgr
{
	public static fileMgr instance;

	public fileMgr()
	{
		instance = this;
	}

	public string readStringFromFile(string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		if (!File.Exists(path))
			return null;
		return File.ReadAllText(path);
	}

	public void fileSave()
	{
		string tables = MadCrypt.AESEncrypt256(CDTables.rootJson["tables"].ToString(), "AES_KEY_PLACEHOLDER", 32);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "tables"), tables);
	}
}
