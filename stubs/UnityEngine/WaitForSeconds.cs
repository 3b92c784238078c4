// Stands in for Unity's engine API: UnityEngine.WaitForSeconds (a coroutine pause in scaled game time).
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
