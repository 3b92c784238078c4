/// <summary>
/// Pairs a Unity object with its GUID, registering the pair with the asset manager on construction.
/// Release, Dispose and the finalizer all hand the object to the asset manager's release list,
/// while ReleaseObject unregisters it.
/// </summary>
public class DMObject : System.IDisposable
{
	/// <summary>
	/// Equals 10, the length of the folder name skipped in Resources paths.
	/// </summary>
	static public int resLen = "Resources/".Length;
	static public string langCode = null;
	
	/// <summary>
	/// Maps an asset path to an object of language code to replacement path.
	/// </summary>
	static public DMSimpleJSON.JSONClass langPath = null;
	
	public UnityEngine.Object mainObj;
	public string guid;

	public DMObject(string guid, UnityEngine.Object obj)
	{
		Init(guid, obj);
	}
	
	public DMObject(UnityEngine.Object obj)
	{
		Init(DMAssetManager.instance.GetRefGUID(obj), obj);
	}
	
	void Init(string guid, UnityEngine.Object obj)
	{
		this.guid = guid;
		mainObj = obj;
		
		// Objects without a GUID are held but never registered.
		if(!string.IsNullOrEmpty(guid))
			DMAssetManager.instance.AddAssetObject(guid, obj);
	}
	
	~DMObject()
	{
		// A finalizer cannot suppress itself, so it passes false.
		Release(false);
	}
	
	protected virtual void Release()
	{
		Release(true);
	}
	
	void Release(bool IsSuppressFinalize)
	{
		DMAssetManager.instance.AddReleaseList(this);
		
		// Once queued, the finalizer is suppressed so the object is not queued twice.
		if(IsSuppressFinalize)
			System.GC.SuppressFinalize(this);
	}
	
	public void Dispose()
	{
		Release(true);
	}
	
	public virtual void ReleaseObject()
	{
		if(!string.IsNullOrEmpty(guid))
			DMAssetManager.instance.DeleteAssetObject(guid, mainObj);
		
		guid = null;
		mainObj = null;
	}
	
	public static DMObject LoadDMObjectCheckRes(string path, System.Type type, bool dontDestroy)
	{
		DMObject ret;
		int resIndex = path.IndexOf("Resources/");
		if(resIndex != -1)
		{
			// "Assets/Resources/UI/Atlas.prefab" has the folder at index 7, becomes
			// "UI/Atlas.prefab", then "UI/Atlas" once the extension is cut.
			path = path.Substring(resIndex + resLen);
			path = path.Substring(0, path.LastIndexOf('.'));
			ret = new DMObject(UnityEngine.Resources.Load(path, type));
		}
		else
		{
			ret = DMAssetManager.instance.LoadAssetFromGUID<DMObject>(path);
			
			// Only GUID loads are marked to survive scene changes.
			if(dontDestroy && ret != null)
				DMScene.DontDestroyOnScene(path);
		}
		return ret;
	}
	
	public static DMObject LoadFontAtlasCheckRes(string path, System.Type type, bool dontDestroy)
	{
		// Uses the path as given unless langPath has an entry for both this path and langCode.
		if(langPath == null || langPath.ContainsKey(path) == false)
			return LoadDMObjectCheckRes(path, type, dontDestroy);
		
		if(langPath[path].AsObject.ContainsKey(langCode) == false)
			return LoadDMObjectCheckRes(path, type, dontDestroy);
		
		return LoadDMObjectCheckRes(langPath[path][langCode].Value, type, dontDestroy);
	}
}
