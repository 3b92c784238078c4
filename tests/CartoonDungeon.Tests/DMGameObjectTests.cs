using System.IO;
using UnityEngine;
using Xunit;

public class DMGameObjectTests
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
		sword.transform.SetParent(hero.transform);
		sword.GetComponent<Renderer>().sharedMaterials = new Material[] { new Material(Shader.Find("Unlit")) };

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
}
