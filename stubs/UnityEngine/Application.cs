// Stands in for Unity's engine API: UnityEngine.Application (data folder from CARTOON_DUNGEON_DATA; Quit and OpenURL are logged).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static string dataFolder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("CARTOON_DUNGEON_DATA");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "userdata") : dir;
			}
		}

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Path.Combine(dataFolder, "persistent")).FullName; }
		}

		public static void Quit() { Debug.Log("Application.Quit"); }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}
}
