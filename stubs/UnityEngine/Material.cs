// Stands in for Unity's engine API: UnityEngine.Material (a shader and its named textures; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader { get; set; }

		Material() : this(Shader.Find("Standard")) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		/// <summary>
		/// This is true only for textures set on this material, while Unity's HasProperty checks
		/// the properties the shader declares.
		/// </summary>
		public bool HasProperty(string propertyName) { return textures.ContainsKey(propertyName); }

		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }

		public void SetTexture(string name, Texture value) { textures[name] = value; }
	}
}
