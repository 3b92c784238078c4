// Stands in for Unity's engine API: UnityEngine.SocialPlatforms.IAchievement (only named as a parameter type).
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
	}
}
