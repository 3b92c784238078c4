// Stands in for Unity's engine API: UnityEngine.Shader (a named shader; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader shader))
				found[name] = shader = new Shader { name = name };
			return shader;
		}
	}
}
