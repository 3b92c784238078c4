/*
 * Checks how DM assets are applied to scene objects. DMGameObject.CreateGameObject swaps in
 * materials, textures, animation clips, controllers and child objects from an asset GUID; a
 * DMObject is loaded; streaming textures are set on a DMMaterial; and DMCombineSkinnedMeshes
 * merges skinned parts into one mesh, bone list and texture. Most tests build their GameObjects by
 * hand on a reset StandInLoop, then compare names, references and mesh data.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DMAssetTests
{
	const string heroGuid = "a0000000000000000000000000000000";

	[Fact]
	public void BuildsMaterialsAnimationsControllerAndChildrenFromTheAssetJson()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		GameObject hero = new GameObject("hero", typeof(Renderer), typeof(Animation), typeof(Animator));
		hero.GetComponent<Renderer>().sharedMaterials = new Material[] { new Material(Shader.Find("Unlit")) };
		GameObject sword = new GameObject("sword", typeof(Renderer));
		sword.transform.parent = hero.transform;
		sword.GetComponent<Renderer>().sharedMaterials = new Material[] { new Material(Shader.Find("Unlit")) };

		// Afterwards the hero's renderer must hold a new material named 'hero' that dmGo.material
		// wraps, and the child sword must have its own DMGameObject whose guid is the parent's
		// plus '/0'.
		DMGameObject dmGo = DMGameObject.CreateGameObject(heroGuid, hero);

		Material mat = hero.GetComponent<Renderer>().sharedMaterials[0];
		Assert.Equal("hero", mat.name);
		Assert.Equal("hero", mat.mainTexture.name);
		Assert.Same(mat, dmGo.material.material);
		Assert.Equal("a0000000000000000000000000000001", DMAssetManager.instance.GetRefGUID(mat));
		Assert.Equal("idle", hero.GetComponent<Animation>().clip.name);
		Assert.Equal("hero", hero.GetComponent<Animator>().runtimeAnimatorController.name);
		Assert.Equal("sword", sword.GetComponent<Renderer>().sharedMaterials[0].name);
		Assert.Equal(heroGuid + "/0", sword.GetComponent<DMGameObject>().guid);
	}

	[Fact]
	public void AMaterialListedForOneSlotKeepsTheRenderersOtherSlots()
	{
		StandInLoop.Reset();
		GameObject cape = new GameObject("cape", typeof(Renderer));
		Material lining = new Material(Shader.Find("Unlit"));
		cape.GetComponent<Renderer>().sharedMaterials = new Material[] { lining, new Material(Shader.Find("Unlit")) };

		DMGameObject.CreateGameObject("a0000000000000000000000000000007", cape);

		Material[] mats = cape.GetComponent<Renderer>().sharedMaterials;
		// Same, not Equal: slot 0 must keep the very Material object put there, while only slot 1
		// is replaced by the asset's 'sword' material.
		Assert.Same(lining, mats[0]);
		Assert.Equal("sword", mats[1].name);
	}

	[Fact]
	public void AnAssetWhoseTypeTheEngineAssemblyLacksStillLoads()
	{
		DMObject intro = DMObject.LoadDMObjectCheckRes("a0000000000000000000000000000008", typeof(Object), false);
		Assert.Equal("intro", intro.mainObj.name);
	}

	[Fact]
	public void AStreamingTextureForAPropertyReplacesTheOneItHad()
	{
		DMMaterial mat = new DMMaterial(new Material(Shader.Find("Unlit")));
		mat.AddStremingProp("_MainTex", DMAssetManager.instance.AddStremingTex(mat, "_MainTex", "a0000000000000000000000000000006"));
		// Both calls target _MainTex, so the second must replace the first and the texture ends up
		// as the 'hero' one from the later GUID.
		mat.AddStremingProp("_MainTex", DMAssetManager.instance.AddStremingTex(mat, "_MainTex", "a0000000000000000000000000000002"));
		Assert.Equal("hero", mat.mainTexture.mainObj.name);
	}

	/// <summary>
	/// Vertex i sits at (name length, i, 0), so after combining each vertex shows its part and its
	/// index: 'body' has x 4, 'hat' has x 3. Each part gets one triangle 0,1,2 on submesh 0, zeroed
	/// normals and a 4x4 texture on a Toon material.
	/// </summary>
	static SkinnedMeshRenderer Part(string name, Transform[] bones, int vertexCount, BoneWeight[] weights)
	{
		SkinnedMeshRenderer smr = new GameObject(name).AddComponent<SkinnedMeshRenderer>();
		Mesh mesh = new Mesh();
		Vector3[] vs = new Vector3[vertexCount];
		Vector2[] uv = new Vector2[vertexCount];
		for (int i = 0; i < vertexCount; i++)
		{
			vs[i] = new Vector3(name.Length, i, 0);
			uv[i] = new Vector2(1, 1);
		}
		mesh.vertices = vs;
		mesh.normals = new Vector3[vertexCount];
		mesh.uv = uv;
		mesh.boneWeights = weights;
		mesh.SetTriangles(new int[] { 0, 1, 2 }, 0);
		smr.sharedMesh = mesh;
		smr.bones = bones;
		Material mat = new Material(Shader.Find("Toon"));
		mat.SetTexture("_MainTex", new Texture2D(4, 4, TextureFormat.ARGB32, false));
		smr.sharedMaterials = new Material[] { mat };
		return smr;
	}

	[Fact]
	public void TwoSkinnedMeshesBecomeOneMeshWithRemappedBoneWeights()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		GameObject hero = new GameObject("hero");
		Transform root = new GameObject("Bip001").transform;
		root.parent = hero.transform;
		Transform spine = new GameObject("spine").transform;
		spine.parent = root;
		Transform head = new GameObject("head").transform;
		head.parent = spine;

		// boneIndex refers to each part's own bones array: for body, index 1 is spine and 0 is
		// head; for hat, 0 is head.
		BoneWeight toSpine = new BoneWeight { boneIndex0 = 1, weight0 = 1 };
		BoneWeight toHead = new BoneWeight { boneIndex0 = 0, weight0 = 1 };
		SkinnedMeshRenderer body = Part("body", new Transform[] { head, spine }, 3, new BoneWeight[] { toSpine, toSpine, toHead });
		SkinnedMeshRenderer hat = Part("hat", new Transform[] { head }, 4, new BoneWeight[] { toHead, toHead, toHead, toHead });

		DMCombineSkinnedMeshes combine = hero.AddComponent<DMCombineSkinnedMeshes>();
		combine.textureSize = 8;
		combine.CombineRenderers(new SkinnedMeshRenderer[] { body, hat }, new Dictionary<string, Material>());

		SkinnedMeshRenderer smr = hero.GetComponent<SkinnedMeshRenderer>();
		Mesh mesh = smr.sharedMesh;
		// Body's 3 vertices come first, then hat's 4, so vertex 2 is body's last (4,2,0) and
		// vertex 6 is hat's last (3,3,0). Bones become root, spine, head, with Bip001 first
		// although no part lists it, so body's weights map to 1,1,2 and every hat weight maps to
		// 2. Hat's triangle 0,1,2 is shifted by body's 3 vertices to 3,4,5.
		Assert.Equal(7, mesh.vertexCount);
		Assert.Equal(new Vector3(4, 2, 0), mesh.vertices[2]);
		Assert.Equal(new Vector3(3, 3, 0), mesh.vertices[6]);
		Assert.Equal(new Transform[] { root, spine, head }, smr.bones);
		int[] bones = System.Array.ConvertAll(mesh.boneWeights, b => b.boneIndex0);
		Assert.Equal(new int[] { 1, 1, 2, 2, 2, 2, 2 }, bones);
		Assert.Equal(1, mesh.subMeshCount);
		Assert.Equal(new int[] { 0, 1, 2, 3, 4, 5 }, mesh.GetTriangles(0));
		Assert.NotNull(smr.sharedMaterials[0].mainTexture);
	}

	[Fact]
	public void ACombineWhenThePoolIsFullTakesNoTextureStillShown()
	{
		StandInLoop.Reset();
		var shown = new HashSet<Texture>();
		// All 101 heroes stay alive, so every earlier combined texture is still shown. HashSet.Add
		// returns false for a texture seen before, so any reuse fails the test. new BoneWeight[3]
		// leaves each vertex at bone index 0, the root, with zero weight.
		for (int i = 0; i < 101; i++)
		{
			GameObject hero = new GameObject("hero");
			Transform root = new GameObject("Bip001").transform;
			root.parent = hero.transform;
			DMCombineSkinnedMeshes combine = hero.AddComponent<DMCombineSkinnedMeshes>();
			combine.textureSize = 8;
			combine.CombineRenderers(new SkinnedMeshRenderer[] { Part("body", new Transform[] { root }, 3, new BoneWeight[3]) }, new Dictionary<string, Material>());
			Assert.True(shown.Add(hero.GetComponent<SkinnedMeshRenderer>().sharedMaterials[0].mainTexture));
		}
	}
}
