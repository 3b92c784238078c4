// Stands in for Unity's engine API: UnityEngine.SceneManagement.SceneManager (loading a scene ends the objects not kept across loads).
namespace UnityEngine.SceneManagement
{
	public class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Debug.Log("SceneManager.LoadScene " + sceneName);
			foreach (GameObject root in StandInLoop.roots.ToArray())
				if (!root.dontDestroyOnLoad)
					Object.Destroy(root);
		}
	}
}
