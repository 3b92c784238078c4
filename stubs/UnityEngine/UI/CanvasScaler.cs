// Stands in for Unity's engine API: UnityEngine.UI (the namespace the tree imports; uGUI is not used, NGUI draws the UI).
namespace UnityEngine.UI
{
	public class CanvasScaler : Behaviour
	{
	}
}
