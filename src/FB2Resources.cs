/*
 * Loads text and textures from Resources. LoadText returns null for a missing asset, while
 * LoadTexture then assigns null to the target.
 */
using UnityEngine;

public static class FB2Resources
{
	public static class assetMng
	{
		public static string LoadText(string path)
		{
			TextAsset text = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			if (text == null)
				return null;
			return text.text;
		}
	}

	public static void LoadTexture(string path, UITexture target)
	{
		target.mainTexture = Resources.Load(path, typeof(Texture)) as Texture;
	}
}
