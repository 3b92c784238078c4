/// <summary>
/// Reads skinned mesh data from a binary stream and holds it under a GUID as a DMObject. A
/// MeshSkinList is a count followed by that many MeshSkin records, and each record is read field by
/// field in a fixed order, so the stream must match it exactly.
/// </summary>
public class DMMeshSkin : DMObject
{
	public class MeshSkinList : UnityEngine.Object
	{
		public MeshSkin[] meshSkins;
		public MeshSkinList(System.IO.BinaryReader br)
		{
			// The leading Int32 is the number of MeshSkin records that follow.
			int meshSkinCnt = br.ReadInt32();
			
			meshSkins = new MeshSkin[meshSkinCnt];
			for(int i = -1; ++i < meshSkinCnt; )
				meshSkins[i] = new MeshSkin(br);
		}
	}
	
	public class MeshSkin
	{
		public struct SubMesh
		{
			public DMMaterial material;
			public int[] triangles;
		}
		
		public UnityEngine.Vector3[] vertexs;
		public UnityEngine.Vector3[] normals;
		public UnityEngine.Vector2[] uvs;
		public UnityEngine.Vector4[] tangents;
		public UnityEngine.BoneWeight[] boneWs;
		public string[] bones;
		public SubMesh[] subMeshs;
		
		public MeshSkin(System.IO.BinaryReader br)
		{
			// One vertex count sizes all per-vertex arrays; positions, normals, UVs and tangents
			// follow as four full arrays in that order.
			int vertexCnt = br.ReadInt32();
			vertexs = new UnityEngine.Vector3[vertexCnt];
			normals = new UnityEngine.Vector3[vertexCnt];
			uvs = new UnityEngine.Vector2[vertexCnt];
			tangents = new UnityEngine.Vector4[vertexCnt];
			boneWs = new UnityEngine.BoneWeight[vertexCnt];
			DMData.ReadVectors(br, vertexs);
			DMData.ReadVectors(br, normals);
			DMData.ReadVector2s(br, uvs);
			DMData.ReadVector4s(br, tangents);
			for(int i = -1; ++i < vertexCnt; )
			{
				// Each vertex then has four Int32 bone indices followed by four Single weights.
				boneWs[i].boneIndex0 = br.ReadInt32();
				boneWs[i].boneIndex1 = br.ReadInt32();
				boneWs[i].boneIndex2 = br.ReadInt32();
				boneWs[i].boneIndex3 = br.ReadInt32();
				boneWs[i].weight0	 = br.ReadSingle();
				boneWs[i].weight1	 = br.ReadSingle();
				boneWs[i].weight2	 = br.ReadSingle();
				boneWs[i].weight3	 = br.ReadSingle();
			}
			
			int boneCnt = br.ReadInt32();
			bones = new string[boneCnt];
			for(int i = -1; ++i < boneCnt; )
				bones[i] = br.ReadString();
			
			DMAssetManager assetMgr = DMAssetManager.instance;
			int subMeshCnt = br.ReadInt32();
			subMeshs = new SubMesh[subMeshCnt];
			for(int i = -1; ++i < subMeshCnt; )
			{
				// Each submesh starts with its material GUID, loaded through the asset manager.
				subMeshs[i].material = assetMgr.LoadAssetFromGUID<DMMaterial>(br.ReadString());
				
				// triCnt counts indices, not triangles: Unity uses three indices per triangle, so
				// two triangles are stored as 6.
				int triCnt = br.ReadInt32();
				int[] tris = new int[triCnt];
				for(int j = -1; ++j < triCnt; )
					tris[j] = br.ReadInt32();
				subMeshs[i].triangles = tris;
			}
		}
	}
	
	public DMMeshSkin(string guid, MeshSkinList meshs)
		:base(guid, meshs)
	{
	}
	
	/// <summary>
	/// Empty, so calling the virtual Release queues nothing.
	/// </summary>
	protected override void Release()
	{
		// do nothing
	}
}
