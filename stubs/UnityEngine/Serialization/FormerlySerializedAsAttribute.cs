// Stands in for Unity's engine API: UnityEngine.Serialization.FormerlySerializedAs (the namespace the tree imports).
namespace UnityEngine.Serialization
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : System.Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

		public string oldName { get; }
	}
}
