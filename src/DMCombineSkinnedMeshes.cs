/*
 * Merges several skinned meshes into one SkinnedMeshRenderer added to this object, either from
 * existing SkinnedMeshRenderers or from DMMeshSkin.MeshSkin data. Vertices, normals, tangents and
 * bone weights are appended mesh after mesh and remapped onto the transforms under the root bone.
 * Submeshes are then grouped by shader name, and each group becomes one material whose main
 * texture is an atlas built from the group's textures, with UVs and triangle indices rewritten to
 * match. Atlas textures come from the shared StaticTexture pool and are recorded in usedTex, so
 * OnDestroy can return them along with the generated materials and mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMCombineSkinnedMeshes : MonoBehaviour
{
    /// <summary>
    /// One source submesh: its triangles index the source mesh's own vertices, so vOffset must be
    /// added to reach the combined vertex list.
    /// </summary>
    class DMCombineFace
    {
        /// <summary>
        /// Number of vertices appended from earlier meshes; for example, when the first mesh has
        /// 100 vertices, the second mesh's faces use 100.
        /// </summary>
        public int vOffset;
        public Material mat;
        public int[] triangles;

        public DMCombineFace(int _vOffset, Material _mat, int[] _triangles)
        {
            vOffset = _vOffset;
            mat = _mat;
            triangles = _triangles;

        }
    }
    /// <summary>
    /// Mesh built by CombineRenderers, destroyed in OnDestroy.
    /// </summary>
    private Mesh mesh;
    private Material[] mats;
    /// <summary>
    /// Process-wide pool of Texture2D objects shared by every instance; a slot is marked used when
    /// handed out and unmarked by Destroy, and the textures themselves are reused rather than
    /// freed.
    /// </summary>
    public class StaticTexture
    {
        /// <summary>
        /// Starting pool size; it grows by one each time every slot is taken.
        /// </summary>
        private static int MaxCount = 100;
        /// <summary>
        /// texUsed[i] tells whether texList[i] is currently handed out; both collections share the
        /// same index.
        /// </summary>
        static bool[] texUsed = new bool[MaxCount];
        static List<List<Texture2D>> usedCSM = new List<List<Texture2D>>();
        static List<Texture2D> texList = new List<Texture2D>();
        /// <summary>
        /// Counts the slots currently handed out by scanning every flag.
        /// </summary>
        public static int GetUsedCount()
        {
            int nCount = 0;
            for (int i = 0; i < MaxCount; ++i)
            {
                if (texUsed[i]) nCount++;
            }
            return nCount;
        }
        /// <summary>
        /// Returns the first free pooled texture and marks it used; the caller is expected to add
        /// it to usedTex so Destroy can release it.
        /// </summary>
        public static Texture2D GetTex(List<Texture2D> usedTex, int width, int height, bool isMipMap)
        {
            if (!usedCSM.Contains(usedTex))
            {
                usedCSM.Add(usedTex);
            }
            // The whole pool is created on the first request, so every pooled texture has the
            // size, format and mipmap setting of that first call; later size arguments only affect
            // textures added when the pool grows.
            if (texList.Count == 0)
            {
                for (int i = 0; i < MaxCount; ++i) texList.Add(new Texture2D(width, height, TextureFormat.ARGB32, isMipMap));
                System.Array.Clear(texUsed, 0, MaxCount);
            }
            // If no slot is free, the flag array and texture list each grow by one, and the next
            // pass returns the new last slot.
            while (true)
            {
                for (int i = 0; i < MaxCount; ++i)
                {
                    if (texUsed[i]) continue;
                    else
                    {
                        texUsed[i] = true;
                        return texList[i];
                    }
                }
                System.Array.Resize(ref texUsed, ++MaxCount);
                texList.Add(new Texture2D(width, height, TextureFormat.ARGB32, isMipMap));
            }
        }
        /// <summary>
        /// Frees the pool slots of every texture in usedTex found by reference; textures not in the
        /// pool are skipped. The list is then emptied so a second call frees nothing.
        /// </summary>
        public static void Destroy(List<Texture2D> usedTex)
        {
            foreach (var v in usedTex)
            {
                Texture2D tex = v;
                int nIdx = texList.FindIndex(TEX => TEX == tex);
                if (nIdx == -1) continue;
                texUsed[nIdx] = false;
            }
            usedTex.Clear();
        }
    }

    /// <summary>
    /// Name of the child whose whole transform hierarchy, itself included, becomes the bone list of
    /// the combined renderer.
    /// </summary>
    public string rootBone = "Bip001";
    /// <summary>
    /// Requested width and height of each atlas texture.
    /// </summary>
    public int textureSize = 512;
    public bool isMipMap = true;
    public List<Texture2D> usedTex = new List<Texture2D>();

    /// <summary>
    /// Records the last stage reached in CombineSkinnedUV when an atlas step throws.
    /// </summary>
    public static string bugTest = string.Empty;

    /// <summary>
    /// Appends every renderer's geometry in renderer order, so vertex indices line up with the
    /// vOffset values that CombineSkinnedUV computes in the same order.
    /// </summary>
    void CombineSkinnedVertex(SkinnedMeshRenderer[] smrs, Transform[] boneTMs, Matrix4x4[] bindposes,
    List<Vector3> vertices, List<Vector3> normals, List<Vector4> tangents, List<BoneWeight> boneWeights)
    {
        Matrix4x4 thisWorldToLocalMatrix = transform.worldToLocalMatrix;
        Matrix4x4 thisLocalToWorldMatrix = transform.localToWorldMatrix;
        var boneIdx = new Dictionary<string, int>();
        for (int bone = 0; bone < boneTMs.Length; bone++)
        {
            boneIdx[boneTMs[bone].name] = bone;
            // Bind pose takes a point from this object's local space to the bone's local space,
            // matching vertices that are stored in this object's local space.
            bindposes[bone] = boneTMs[bone].worldToLocalMatrix * thisLocalToWorldMatrix;
        }

        foreach (SkinnedMeshRenderer smr in smrs)
        {
            Matrix4x4 smrLocalToWorldMatrix = smr.transform.localToWorldMatrix;

            // Each vertex goes from the source renderer's local space to world space and then into
            // this object's local space.
            foreach (Vector3 v in smr.sharedMesh.vertices)
                vertices.Add(thisWorldToLocalMatrix.MultiplyPoint3x4(smrLocalToWorldMatrix.MultiplyPoint3x4(v)));

            foreach (Vector3 n in smr.sharedMesh.normals)
                normals.Add(thisWorldToLocalMatrix.MultiplyVector(smrLocalToWorldMatrix.MultiplyVector(n)));

            foreach (Vector4 t in smr.sharedMesh.tangents)
            {
                Vector4 tngt = thisWorldToLocalMatrix.MultiplyVector(smrLocalToWorldMatrix.MultiplyVector(t));
                // The tangent's w sign is copied back because MultiplyVector only transforms xyz.
                tngt.w = t.w;
                tangents.Add(tngt);
            }

            BoneWeight[] srcBoneWs = smr.sharedMesh.boneWeights;
            var bones = smr.bones;
            foreach (BoneWeight b in srcBoneWs)
            {
                BoneWeight bw = b;
                // Source bone indices point into that renderer's own bones array; looking them up
                // by transform name maps them onto boneTMs, and a name missing under the root bone
                // throws KeyNotFoundException.
                bw.boneIndex0 = boneIdx[bones[bw.boneIndex0].name];
                bw.boneIndex1 = boneIdx[bones[bw.boneIndex1].name];
                bw.boneIndex2 = boneIdx[bones[bw.boneIndex2].name];
                bw.boneIndex3 = boneIdx[bones[bw.boneIndex3].name];
                boneWeights.Add(bw);
            }
        }
    }
    /// <summary>
    /// Copies each source texture into its normalized rect of des by nearest sampling at
    /// whole-number steps. For example, a 256x256 source into a 0.25-wide rect of a 512 atlas gives
    /// a 128-pixel target and step 2. Each source must be at least as large as its target so the
    /// steps are at least one.
    /// </summary>
    void PackTextures(Texture2D[] textures, Rect[] rects, Texture2D des)
    {
        float desWidth = des.width;
        float desHeigt = des.height;

        for (int i = 0; i < rects.Length; i++)
        {
            Rect rect = rects[i];
            int nWidth = (int)(rect.width * desWidth);
            int nHeight = (int)(rect.height * desHeigt);
            Color[] values = new Color[nWidth * nHeight];
            int k = -1;
            Color[] pix = textures[i].GetPixels();
            int w = textures[i].width;
            int h = textures[i].height;
            int nPix = 0;
            // Integer division drops fractions, so a non-integer ratio samples with the smaller
            // step.
            int nStepW = w / nWidth;
            int nStepH = h / nHeight;
            for (int y = 0; y < h; y += nStepH)
            {
                for (int x = 0; x < w; x += nStepW)
                {
                    values[++k] = pix[nPix];
                    nPix += nStepW;
                }
                // After a row, nPix has moved ahead by about one row, so adding nStepH-1 rows
                // skips the rows between samples.
                nPix += (nStepH - 1) * w;
            }
            des.SetPixels((int)(rect.xMin * desWidth), (int)(rect.yMin * desHeigt), nWidth, nHeight, values);
        }
        // Uploads the pixels and rebuilds mipmaps.
        des.Apply(true);
    }

    /// <summary>
    /// Flattens the renderers' UVs in vertex order and groups each submesh, with its material and
    /// vertex offset, under its shader name before the shared overload builds atlases.
    /// </summary>
    void CombineSkinnedUV(SkinnedMeshRenderer[] smrs, Dictionary<string, Material> propValue, List<Material> mats, out Vector2[] uvs, List<int[]> triangles)
    {
        var nameToFace = new Dictionary<string, List<DMCombineFace>>();
        int vOffset = 0;
        List<Vector2> uvOri = new List<Vector2>();
        foreach (SkinnedMeshRenderer smr in smrs)
        {
            uvOri.AddRange(smr.sharedMesh.uv);
            for (int i = 0; i < smr.sharedMesh.subMeshCount; i++)
            {
                Material srcMat = smr.materials[i];
                // Submeshes with the same shader name from any renderer fall into one group and
                // end up in one combined submesh.
                if (!nameToFace.ContainsKey(srcMat.shader.name))
                {
                    nameToFace[srcMat.shader.name] = new List<DMCombineFace>();
                }
                nameToFace[srcMat.shader.name].Add(new DMCombineFace(vOffset, srcMat, smr.sharedMesh.GetTriangles(i)));
            }
            // Advances by the full vertex count so the next renderer's faces are offset past every
            // vertex added so far.
            vOffset += smr.sharedMesh.vertexCount;
        }

        CombineSkinnedUV(uvOri, nameToFace, propValue, mats, out uvs, triangles);
    }

    /// <summary>
    /// Builds the combined mesh in a fixed order: geometry and bind poses first, then UVs,
    /// materials and submesh triangles. subMeshCount is set before SetTriangles so every group
    /// index is valid.
    /// </summary>
    public void CombineRenderers(SkinnedMeshRenderer[] smrs, Dictionary<string, Material> srcMat)
    {

        // FindChild returns null when rootBone is absent, so the call chained on it fails in that
        // case.
        var transformArray = transform.FindChild(rootBone).GetComponentsInChildren<Transform>();

        SkinnedMeshRenderer smr = gameObject.AddComponent<SkinnedMeshRenderer>();
        if (smr == null) return;
        mesh = smr.sharedMesh = new Mesh();
        smr.receiveShadows = false;
        Matrix4x4[] bindposes = new Matrix4x4[transformArray.Length];
        List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
        List<Vector4> tangents = new List<Vector4>();
        List<BoneWeight> boneWeights = new List<BoneWeight>();

        CombineSkinnedVertex(smrs, transformArray, bindposes, vertices, normals, tangents, boneWeights);

        smr.sharedMesh.vertices = vertices.ToArray();
        smr.sharedMesh.normals = normals.ToArray();
        smr.sharedMesh.tangents = tangents.ToArray();
        smr.bones = transformArray;
        smr.sharedMesh.boneWeights = boneWeights.ToArray();
        smr.sharedMesh.bindposes = bindposes;

        List<Material> mats = new List<Material>();
        Vector2[] uvs = null;
        var triangles = new List<int[]>();
        // Fills mats and triangles with one entry per shader group, in the same order, so index i
        // of each describes submesh i.
        CombineSkinnedUV(smrs, srcMat, mats, out uvs, triangles);

        var dmgo = GetComponent<DMGameObject>();

        smr.sharedMesh.uv = uvs;
        this.mats = mats.ToArray();
        // With a DMGameObject present, assigning the materials is left to it.
        if (dmgo == null)
        {
            smr.sharedMaterials = this.mats;
        }
        else
        {
            dmgo.SetSharedMaterials(smr, this.mats);
        }

        smr.sharedMesh.subMeshCount = mats.Count;
        for (int i = 0; i < triangles.Count; i++)
        {
            smr.sharedMesh.SetTriangles(triangles[i], i);
        }
        smr.sharedMesh.RecalculateBounds();
        smr.sharedMesh.Optimize();
    }

    /// <summary>
    /// Groups vertex indices by exact position: each unmarked s collects every unmarked index d
    /// with an equal position, s itself included, and marks it so it joins only one group.
    /// </summary>
    void CaclEqualVertex(List<int[]> equalIndex, Vector3[] v)
    {
        int nMax = v.Length - 1;
        Dictionary<int, List<int>> member = new Dictionary<int, List<int>>();
        bool[] mark = new bool[v.Length];

        for (int s = 0; s < nMax; s++)
        {
            if (mark[s]) continue;
            for (int d = 0; d < v.Length; d++)
            {
                if (mark[d]) continue;
                // Vector3 equality is approximate, so nearly equal positions also count as the
                // same.
                if (v[s] != v[d]) continue;
                if (!member.ContainsKey(s)) member[s] = new List<int>();
                member[s].Add(d);
                mark[d] = true;
            }
        }

    }

    /// <summary>
    /// Takes a texture from the pool and records it in usedTex so OnDestroy returns it.
    /// </summary>
    Texture2D GetTexture(int width, int height, bool isMipMap)
    {
        Texture2D tex = StaticTexture.GetTex(usedTex, width, height, isMipMap);
        usedTex.Add(tex);
        return tex;
    }
    /// <summary>
    /// Returns pooled atlases to the pool, then destroys the generated materials and mesh.
    /// </summary>
    void OnDestroy()
    {
        StaticTexture.Destroy(usedTex);
        if (mats != null)
        {
            foreach (var v in mats)
                Destroy(v);
        }
        Destroy(mesh);
        mesh = null;
        mats = null;
    }

    /// <summary>
    /// Same pipeline as CombineRenderers, but the source is MeshSkin data whose bones are names,
    /// and the renderer's mesh is cleared before filling.
    /// </summary>
    public void CombineMeshSkins(DMMeshSkin.MeshSkin[] mss, Dictionary<string, Material> srcMat)
    {

        var transformArray = transform.FindChild(rootBone).GetComponentsInChildren<Transform>();

        var smr = gameObject.AddComponent<SkinnedMeshRenderer>();
        if (smr == null) return;
        if (smr.sharedMesh == null)
        {
            smr.sharedMesh = new Mesh();
        }
        smr.sharedMesh.Clear();
        smr.sharedMesh.ClearBlendShapes();
        smr.receiveShadows = false;
        Matrix4x4[] bindposes = new Matrix4x4[transformArray.Length];
        List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
        List<Vector4> tangents = new List<Vector4>();
        List<BoneWeight> boneWeights = new List<BoneWeight>();

        CombineSkinnedVertex(mss, transformArray, bindposes, vertices, normals, tangents, boneWeights);

        smr.sharedMesh.vertices = vertices.ToArray();
        smr.sharedMesh.normals = normals.ToArray();
        smr.sharedMesh.tangents = tangents.ToArray();
        smr.bones = transformArray;
        smr.sharedMesh.boneWeights = boneWeights.ToArray();
        smr.sharedMesh.bindposes = bindposes;

        List<Material> mats = new List<Material>();
        Vector2[] uvs = null;
        var triangles = new List<int[]>();
        CombineSkinnedUV(mss, srcMat, mats, out uvs, triangles);

        var dmgo = GetComponent<DMGameObject>();

        smr.sharedMesh.uv = uvs;
        this.mats = mats.ToArray();
        if (dmgo == null)
        {
            smr.sharedMaterials = this.mats;
        }
        else
        {
            dmgo.SetSharedMaterials(smr, this.mats);
        }

        smr.sharedMesh.subMeshCount = mats.Count;
        for (int i = 0; i < triangles.Count; i++)
        {
            smr.sharedMesh.SetTriangles(triangles[i], i);
        }
        smr.sharedMesh.RecalculateBounds();
        smr.sharedMesh.Optimize();
    }
    /// <summary>
    /// Copies MeshSkin geometry unchanged in mesh order and maps each weight's bone name to its
    /// index in boneTMs.
    /// </summary>
    void CombineSkinnedVertex(DMMeshSkin.MeshSkin[] mss, Transform[] boneTMs, Matrix4x4[] bindposes,
    List<Vector3> vertices, List<Vector3> normals, List<Vector4> tangents, List<BoneWeight> boneWeights)
    {
        Matrix4x4 thisLocalToWorldMatrix = transform.localToWorldMatrix;
        var boneIdx = new Dictionary<string, int>();
        for (int bone = 0; bone < boneTMs.Length; bone++)
        {
            boneIdx[boneTMs[bone].name] = bone;
            bindposes[bone] = boneTMs[bone].worldToLocalMatrix * thisLocalToWorldMatrix;
        }

        foreach (var mesh in mss)
        {


            foreach (Vector3 v in mesh.vertexs)
                vertices.Add(v);

            foreach (Vector3 n in mesh.normals)
                normals.Add(n);

            foreach (Vector4 t in mesh.tangents)
            {
                tangents.Add(t);
            }

            BoneWeight[] srcBoneWs = mesh.boneWs;
            var bones = mesh.bones;
            foreach (BoneWeight b in srcBoneWs)
            {
                BoneWeight bw = b;
                // Here bones holds names, so the index selects a name used as the key directly.
                bw.boneIndex0 = boneIdx[bones[bw.boneIndex0]];
                bw.boneIndex1 = boneIdx[bones[bw.boneIndex1]];
                bw.boneIndex2 = boneIdx[bones[bw.boneIndex2]];
                bw.boneIndex3 = boneIdx[bones[bw.boneIndex3]];
                boneWeights.Add(bw);
            }
        }
    }


    /// <summary>
    /// Same grouping as the renderer overload, using each MeshSkin submesh's stored material and
    /// triangles.
    /// </summary>
    void CombineSkinnedUV(DMMeshSkin.MeshSkin[] mss, Dictionary<string, Material> propValue, List<Material> mats, out Vector2[] uvs, List<int[]> triangles)
    {
        var nameToFace = new Dictionary<string, List<DMCombineFace>>();
        int vOffset = 0;
        List<Vector2> uvOri = new List<Vector2>();
        foreach (var mesh in mss)
        {
            uvOri.AddRange(mesh.uvs);
            for (int i = 0; i < mesh.subMeshs.Length; i++)
            {
                Material srcMat = mesh.subMeshs[i].material.material;
                if (!nameToFace.ContainsKey(srcMat.shader.name))
                {
                    nameToFace[srcMat.shader.name] = new List<DMCombineFace>();
                }
                nameToFace[srcMat.shader.name].Add(new DMCombineFace(vOffset, srcMat, mesh.subMeshs[i].triangles));
            }
            vOffset += mesh.vertexs.Length;
        }

        CombineSkinnedUV(uvOri, nameToFace, propValue, mats, out uvs, triangles);
    }
    /// <summary>
    /// For each shader group, builds a new material with atlased main and secondary textures.
    /// Triangles are collected with vertex offsets applied, and the UVs of the vertices those
    /// triangles use are remapped into the group's atlas rects.
    /// </summary>
    void CombineSkinnedUV(List<Vector2> uvsOgr, Dictionary<string, List<DMCombineFace>> subFaces, Dictionary<string, Material> propValue, List<Material> mats, out Vector2[] uvs, List<int[]> triangles)
    {
        uvs = new Vector2[uvsOgr.Count];
        System.Array.Copy(uvsOgr.ToArray(), uvs, uvs.Length);
        foreach (KeyValuePair<string, List<DMCombineFace>> v in subFaces)
        {
            // propValue caches a template material per shader name; missing ones are created and
            // written back into the caller's dictionary.
            if (!propValue.ContainsKey(v.Key))
                propValue[v.Key] = new Material(Shader.Find(v.Key));
            // A copy of the template is used so the atlases set below do not change the template.
            Material mat = new Material(propValue[v.Key]);
            mat.shader = Shader.Find(mat.shader.name);
            if (mat.HasProperty("_ToonShade"))
            {
                mat.SetTexture("_ToonShade", propValue[v.Key].GetTexture("_ToonShade"));

            }
            if (mat.HasProperty("_RimLightSampler"))
            {
                mat.SetTexture("_RimLightSampler", propValue[v.Key].GetTexture("_RimLightSampler"));
            }


            var faces = v.Value;
            int[] tris = null;
            string bugTest = string.Empty;
            try
            {
                List<Texture2D> tex2ds = new List<Texture2D>();
                int tri = 0;

                bugTest = "0";
                foreach (var face in faces)
                {
                    tri += face.triangles.Length;
                    tex2ds.Add(face.mat.GetTexture("_MainTex") as Texture2D);
                }
                tris = new int[tri];
                bugTest = "1";
                Texture2D texMainTex = GetTexture(textureSize, textureSize, isMipMap);
                bugTest = "2";
                // Normalized rects come back in tex2ds order, which is also the order of faces, so
                // rect i belongs to faces[i].
                Rect[] uvRect = texMainTex.PackTextures(tex2ds.ToArray(), 0);
                bugTest = "3";
                mat.SetTexture("_MainTex", texMainTex);
                string sOther = null;
                if (mat.HasProperty("_BumpMap"))
                {
                    sOther = "_BumpMap";
                }
                // When a material has both properties, _LightCell is checked last and is the one
                // atlased.
                if (mat.HasProperty("_LightCell"))
                {
                    sOther = "_LightCell";
                }
                bugTest = "4";
                if (!string.IsNullOrEmpty(sOther))
                {
                    var targetTexs = new List<Texture2D>();
                    foreach (var face in faces)
                    {

                        targetTexs.Add(face.mat.GetTexture(sOther) as Texture2D);
                    }
                    bugTest = "5";
                    Texture2D texBump = GetTexture(textureSize, textureSize, isMipMap);
                    bugTest = "6";
                    texBump.PackTextures(targetTexs.ToArray(), 0);
                    mat.SetTexture(sOther, texBump);
                }
                // Writes triangle indices in face order into tris, sized from the summed triangle
                // lengths.
                int nTriIdx = -1;
                if (uvRect != null)
                {
                    for (int i = 0; i < uvRect.Length; i++)
                    {
                        Rect rect = uvRect[i];
                        DMCombineFace face = faces[i];
                        for (int j = 0; j < face.triangles.Length; j++)
                        {
                            int tX = face.vOffset + face.triangles[j];
                            // Reads from uvsOgr rather than uvs, so a vertex met by several
                            // triangles gets the same value instead of being remapped twice; for
                            // example, u 0.4 in a rect from 0.5 to 1 becomes 0.7.
                            uvs[tX].x = Mathf.Lerp(rect.xMin, rect.xMax, uvsOgr[tX].x);
                            uvs[tX].y = Mathf.Lerp(rect.yMin, rect.yMax, uvsOgr[tX].y);
                            tris[++nTriIdx] = tX;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // The stage marker reached before the exception is copied to the static field, and
                // processing moves on to the next group.
                DMCombineSkinnedMeshes.bugTest = bugTest;
            }
            mats.Add(mat);
            // A group is always added to both lists, even after a failure, so the triangle list
            // count stays equal to the material count.
            triangles.Add(tris ?? new int[0]);
        }
    }
}
