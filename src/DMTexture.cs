/// <summary>
/// Wraps a Texture, with or without a guid, or shares another DMTexture's guid and object.
/// </summary>
public class DMTexture : DMObject
{
	public DMTexture(string guid, UnityEngine.Texture tex)
		:base(guid, tex)
	{
	}

	public DMTexture(UnityEngine.Texture tex)
		:base(tex)
	{
	}

	public DMTexture(DMTexture tex)
		:base(tex.guid, tex.mainObj)
	{
	}
}
