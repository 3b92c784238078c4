/*
 * Thin wrappers over System.IO.File, except that reading a missing file returns null instead of
 * throwing.
 */
using System.IO;

public class DMFile
{
	public static string ReadAllText(string path)
	{
		if(!File.Exists(path))
			return null;
		return File.ReadAllText(path);
	}

	public static void WriteAllText(string path, string text)
	{
		File.WriteAllText(path, text);
	}

	public static void WriteAllBytes(string path, byte[] bytes)
	{
		File.WriteAllBytes(path, bytes);
	}
}
