// Stands in for Unity's engine API: UnityEngine.Mesh (vertex data held in memory; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		List<int[]> triangles = new List<int[]> { new int[0] };

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];

		public int vertexCount { get { return vertices.Length; } }

		public int subMeshCount
		{
			get { return triangles.Count; }
			set
			{
				while (triangles.Count < value)
					triangles.Add(new int[0]);
				if (value < triangles.Count)
					triangles.RemoveRange(value, triangles.Count - value);
			}
		}

		public int[] GetTriangles(int submesh) { return (int[])triangles[submesh].Clone(); }

		public void SetTriangles(int[] triangles, int submesh) { this.triangles[submesh] = (int[])triangles.Clone(); }

		public void Clear()
		{
			vertices = normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = new Vector2[0];
			boneWeights = new BoneWeight[0];
			triangles = new List<int[]> { new int[0] };
		}

		/// <summary>
		/// These three do nothing in this stub, while Unity removes the blend shapes, recomputes
		/// bounds from the vertices and reorders the mesh data.
		/// </summary>
		public void ClearBlendShapes() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}
}
