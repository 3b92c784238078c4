/*
 * A lazily created singleton that loads assets from Resources by guid. Each guid has a JSON
 * description under DMAsset/ giving its path and, optionally, its type. Objects registered per
 * guid through AddAssetObject are reused before anything is loaded again. LoadAssetFromGUID first
 * releases the objects queued by AddReleaseList. It then picks the Unity type, reuses or loads the
 * object and wraps it in the matching DMObject subclass. Streaming-texture records tie a material
 * property to a texture guid, and ImmLoadStremingTex loads them on request.
 */
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;

public class DMAssetManager
{
	public class DMStremingTexture
	{
		public DMMaterial owner;
		public string prop;
		public string texGuid;
	}

	private static DMAssetManager _instance;
	public static DMAssetManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new DMAssetManager();
			return _instance;
		}
	}

	const string assetFolder = "DMAsset/";

	/// <summary>
	/// One guid can hold several objects of different types; a guid's key is dropped once its last
	/// object is removed.
	/// </summary>
	private Dictionary<string, List<Object>> assetObjs = new Dictionary<string, List<Object>>();
	/// <summary>
	/// Keyed by file name such as "guid.json"; a missing file is cached as null, so Resources is
	/// asked only once per name.
	/// </summary>
	private Dictionary<string, JSONNode> assetJsons = new Dictionary<string, JSONNode>();
	private List<DMObject> releaseList = new List<DMObject>();
	private List<DMStremingTexture> stremingTexs = new List<DMStremingTexture>();

	public void AddAssetObject(string guid, Object obj)
	{
		List<Object> objs;
		// Adding the same object twice lists it twice, and each DeleteAssetObject removes one
		// entry.
		if (!assetObjs.TryGetValue(guid, out objs))
			assetObjs[guid] = objs = new List<Object>();
		objs.Add(obj);
	}

	public void DeleteAssetObject(string guid, Object obj)
	{
		List<Object> objs;
		if (!assetObjs.TryGetValue(guid, out objs))
			return;
		objs.Remove(obj);
		if (objs.Count == 0)
			assetObjs.Remove(guid);
	}

	public void AddReleaseList(DMObject dmObj)
	{
		lock (releaseList)
			releaseList.Add(dmObj);
	}

	void ReleaseObjects()
	{
		DMObject[] list;
		// The queue is copied and cleared under the lock, then released outside it; objects queued
		// during the loop wait for the next call.
		lock (releaseList)
		{
			list = releaseList.ToArray();
			releaseList.Clear();
		}
		foreach (DMObject dmObj in list)
			dmObj.ReleaseObject();
	}

	/// <summary>
	/// Searches every guid's list in turn and returns the first guid holding obj, or null.
	/// </summary>
	public string GetRefGUID(Object obj)
	{
		foreach (var dic in assetObjs)
		{
			if (dic.Value.Contains(obj))
				return dic.Key;
		}
		return null;
	}

	/// <summary>
	/// Accepts exactly 32 hex digits in either case, such as a GUID written without dashes.
	/// </summary>
	public bool IsGuid(string str)
	{
		if (str == null || str.Length != 32)
			return false;
		foreach (char c in str)
		{
			if (!System.Uri.IsHexDigit(c))
				return false;
		}
		return true;
	}

	public string GetAssetPath(string guid)
	{
		JSONNode json = LoadAssetJson(guid + ".json");
		return json == null ? string.Empty : json["path"].Value;
	}

	/// <summary>
	/// Returns the first registered object that is a T, in registration order, or null.
	/// </summary>
	public T GetAssetObject<T>(string guid) where T : Object
	{
		List<Object> objs;
		if (assetObjs.TryGetValue(guid, out objs))
		{
			foreach (Object obj in objs)
			{
				if (obj is T)
					return obj as T;
			}
		}
		return null;
	}

	public JSONNode LoadAssetJson(string name)
	{
		JSONNode json;
		if (assetJsons.TryGetValue(name, out json))
			return json;

		// The name must contain a '.': "abc.json" loads "DMAsset/abc".
		TextAsset text = Resources.Load(assetFolder + name.Substring(0, name.LastIndexOf('.')), typeof(TextAsset)) as TextAsset;
		json = text == null ? null : JSON.Parse(text.text);
		assetJsons[name] = json;
		return json;
	}

	public T LoadAssetFromGUID<T>(string guid) where T : DMObject
	{
		ReleaseObjects();

		JSONNode json = LoadAssetJson(guid + ".json");
		if (json == null)
			return null;

		// The wrapper type T decides the Unity type. Only for a plain DMObject is the JSON's
		// "type" used, tried as "UnityEngine.X" and then as written, falling back to Object;
		// "Mesh" gives UnityEngine.Mesh.
		System.Type type = typeof(Object);
		if (typeof(T) == typeof(DMMaterial))
			type = typeof(Material);
		else if (typeof(T) == typeof(DMTexture))
			type = typeof(Texture2D);
		else if (typeof(T) == typeof(DMAnimation))
			type = typeof(AnimationClip);
		else if (typeof(T) == typeof(DMController))
			type = typeof(RuntimeAnimatorController);
		else if (json["type"].Value.Length > 0)
			type = typeof(Object).Assembly.GetType("UnityEngine." + json["type"].Value) ?? typeof(Object).Assembly.GetType(json["type"].Value) ?? typeof(Object);

		Object obj = GetAssetObject<Object>(guid);
		// A registered object is reused only if it has the required type; otherwise the JSON path
		// is loaded, untyped when the type is Object.
		if (obj == null || !type.IsInstanceOfType(obj))
			obj = type == typeof(Object) ? Resources.Load(json["path"].Value) : Resources.Load(json["path"].Value, type);
		if (obj == null)
			return null;

		DMObject ret;
		if (typeof(T) == typeof(DMMaterial))
			ret = new DMMaterial(guid, obj as Material);
		else if (typeof(T) == typeof(DMTexture))
			ret = new DMTexture(guid, obj as Texture);
		else if (typeof(T) == typeof(DMAnimation))
			ret = new DMAnimation(guid, obj as AnimationClip);
		else if (typeof(T) == typeof(DMController))
			ret = new DMController(guid, obj as RuntimeAnimatorController);
		else
			ret = new DMObject(guid, obj);
		// For a T other than DMObject and its four listed subclasses, the plain DMObject built
		// above is not a T, and null is returned.
		return ret as T;
	}

	public DMStremingTexture AddStremingTex(DMMaterial owner, string prop, string texGuid)
	{
		DMStremingTexture stremingTex = new DMStremingTexture();
		stremingTex.owner = owner;
		stremingTex.prop = prop;
		stremingTex.texGuid = texGuid;
		stremingTexs.Add(stremingTex);
		return stremingTex;
	}

	public void DelStremingTex(DMStremingTexture stremingTex)
	{
		stremingTexs.Remove(stremingTex);
	}

	/// <summary>
	/// Does nothing once the record has been removed by DelStremingTex; otherwise it passes
	/// whatever the texture load returns, null included, to SetTexture.
	/// </summary>
	public void ImmLoadStremingTex(DMStremingTexture stremingTex)
	{
		if (stremingTexs.Contains(stremingTex))
			stremingTex.owner.SetTexture(stremingTex.prop, LoadAssetFromGUID<DMTexture>(stremingTex.texGuid));
	}
}
