// Stands in for Unity's engine API: UnityEngine.Animator (holds its controller; nothing is animated).
namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
	}
}
