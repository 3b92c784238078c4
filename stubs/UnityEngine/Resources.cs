// Stands in for Unity's engine API: UnityEngine.Resources (files under Resources/ next to the assembly; blank placeholders for art and prefabs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] extensions = { ".json", ".txt", ".bytes" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			if (cache.TryGetValue(key, out Object found) && found != null)
				return found;
			found = Make(path, systemTypeInstance);
			if ((object)found != null)
				cache[key] = found;
			return found;
		}

		static Object Make(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in extensions)
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file))
						return new TextAsset(File.ReadAllBytes(file)) { name = name };
				}
				if (type == typeof(TextAsset))
					return null;
			}
			// Missing assets still load here: objects and components get a placeholder and other
			// types a blank instance, while Unity's Load returns null.
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = GameObject.MakePlaceholder(name, null, true);
				return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			if (type == typeof(Texture))
				type = typeof(Texture2D);
			var blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}
	}
}
