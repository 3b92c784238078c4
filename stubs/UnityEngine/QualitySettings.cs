// Stands in for Unity's engine API: UnityEngine.QualitySettings (the project's quality levels; the level is only recorded).
namespace UnityEngine
{
	public sealed class QualitySettings : Object
	{

		public static string[] names { get { return new[] { "FB2Low", "FB2Normal" }; } }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			Debug.Log("QualitySettings.SetQualityLevel " + names[index]);
		}
	}
}
