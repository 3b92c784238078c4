// Stands in for Unity's engine API: UnityEngine.Renderer (holds materials and sorting; nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;

		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); instanced = false; }
		}

		// As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < shared.Length; i++)
						if (shared[i] != null)
							shared[i] = new Material(shared[i]);
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
		}

		/// <summary>
		/// No setter here; Unity's sharedMaterial can be assigned.
		/// </summary>
		public Material sharedMaterial
		{
			get { return shared.Length == 0 ? null : shared[0]; }
		}

		public Material material
		{
			get { return shared.Length == 0 ? null : materials[0]; }
			set
			{
				if (shared.Length == 0)
					shared = new Material[1];
				shared[0] = value;
			}
		}
	}
}
