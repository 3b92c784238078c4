/// <summary>
/// Wraps an AnimationClip under its guid by passing both to DMObject.
/// </summary>
public class DMAnimation : DMObject
{
	public DMAnimation(string guid, UnityEngine.AnimationClip clip)
		:base(guid, clip)
	{
	}
}
