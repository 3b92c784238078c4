/// <summary>
/// Exposes Unity's Application.persistentDataPath as a static property.
/// </summary>
public class DMString
{
	public static string persistentDataPath
	{
		get { return UnityEngine.Application.persistentDataPath; }
	}
}
