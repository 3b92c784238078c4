/// <summary>
/// Wraps a RuntimeAnimatorController under its guid; the property casts mainObj back, giving null
/// for another type.
/// </summary>
public class DMController : DMObject
{
	public DMController(string guid, UnityEngine.RuntimeAnimatorController ctrl)
		:base(guid, ctrl)
	{
	}

	public UnityEngine.RuntimeAnimatorController runtimeAnimatorController{
		get{
			return mainObj as UnityEngine.RuntimeAnimatorController;
		}
	}
}
