/*
 * Thin wrappers over DontDestroyOnLoad and Instantiate, plus a guid overload for DMAssetManager.
 */
using UnityEngine;

public static class DMScene
{
	public static void DontDestroyOnScene(GameObject go)
	{
		Object.DontDestroyOnLoad(go);
	}

	public static void DontDestroyOnScene(string guid)
	{
		DMAssetManager assetMgr = DMAssetManager.instance;
		// Registers the guid's first registered object once more, so its list gains a duplicate
		// entry.
		assetMgr.AddAssetObject(guid, assetMgr.GetAssetObject<Object>(guid));
	}

	public static GameObject InstantiateOnScene(GameObject prefab)
	{
		return Object.Instantiate(prefab);
	}

	public static GameObject InstantiateOnScene(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		return Object.Instantiate(prefab, pos, rot);
	}
}
