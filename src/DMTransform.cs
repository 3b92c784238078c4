/*
 * Reassigns each material under root, inactive children included, to the shader found under the
 * same name.
 */
using UnityEngine;

public static class DMTransform
{
	public static void RestoreShader(Transform root)
	{
		foreach (Renderer r in root.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material mat in r.sharedMaterials)
			{
				if (mat != null && mat.shader != null)
					mat.shader = Shader.Find(mat.shader.name);
			}
		}
	}
}
