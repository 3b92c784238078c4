using UnityEngine;

public static class FB2Resources
{
	public static class assetMng
	{
		public static string aaaa(string path)
		{
			TextAsset text = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			if (text == null)
				return null;
			return text.text;
		}
	}
}
