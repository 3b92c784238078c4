/// <summary>
/// Wraps a Unity material with its GUID and tracks which textures feed which shader properties.
/// Built from "&lt;guid&gt;.json", each dependent texture is either set right away, loaded now, or
/// deferred as a streaming texture when IsStremingTexture is on. texDefs holds textures already
/// assigned; stremingProp holds deferred ones, and SetTexture cancels any deferred entry for the
/// same property. A texture path matching an entry in replaceTexture swaps its GUID before loading.
/// </summary>
public class DMMaterial : DMObject
{
	static public bool IsStremingTexture = false;
	/// <summary>
	/// Flat list of pairs: an even index holds a path substring, the next holds the replacement
	/// GUID. With ["hd/", "g1"], a texture whose path contains "hd/" loads g1, if g1 is a known
	/// GUID.
	/// </summary>
	static public System.Collections.Generic.List<string> replaceTexture = new System.Collections.Generic.List<string>();
	
	/// <summary>
	/// Null when no property is waiting on a streamed texture.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, DMAssetManager.DMStremingTexture> stremingProp;
	public System.Collections.Generic.Dictionary<string, DMTexture> texDefs;
	
	public DMMaterial(string guid, UnityEngine.Material mat)
		:base(guid, mat)
	{
		if(!string.IsNullOrEmpty(guid))
			Build((DMSimpleJSON.JSONClass)DMAssetManager.instance.LoadAssetJson(guid + ".json"));
	}
	
	public DMMaterial(UnityEngine.Material mat)
		:base(mat)
	{
	}
	
	public DMMaterial(DMMaterial mat)
		:base(mat.guid, mat.mainObj as UnityEngine.Material)
	{
		// Each texture wrapper is copied; streaming entries are not carried over.
		if(mat.texDefs != null)
		{
			texDefs = new System.Collections.Generic.Dictionary<string, DMTexture>();
			foreach(var dic in mat.texDefs)
				texDefs[dic.Key] = new DMTexture(dic.Value);
		}
		
		// The copy gets its own Material instance, so changing it does not reach the source's
		// material.
		material = new UnityEngine.Material(mat.mainObj as UnityEngine.Material);
	}
	
	public void AddStremingProp(string prop, DMAssetManager.DMStremingTexture stremingTex)
	{
		if(stremingProp == null)
			stremingProp = new System.Collections.Generic.Dictionary<string, DMAssetManager.DMStremingTexture>();
		else if(stremingProp.ContainsKey(prop))
			DMAssetManager.instance.DelStremingTex(stremingProp[prop]);
		
		stremingProp[prop] = stremingTex;
	}
	
	public void DelStremingProp(string prop)
	{
		if(stremingProp == null)
			return;
		
		if(stremingProp.ContainsKey(prop))
		{
			DMAssetManager.instance.DelStremingTex(stremingProp[prop]);
			stremingProp.Remove(prop);
		}

		// Returns the dictionary to null once empty, keeping null as the "nothing pending" state.
		if(stremingProp.Count == 0)
			stremingProp = null;
	}
	
	public DMTexture mainTexture{
		get{
			if(stremingProp != null && stremingProp.ContainsKey("_MainTex"))
				DMAssetManager.instance.ImmLoadStremingTex(stremingProp["_MainTex"]);
			
			// Falls back to wrapping whatever texture the material currently has.
			return texDefs != null && texDefs.ContainsKey("_MainTex")? texDefs["_MainTex"] : new DMTexture(material.mainTexture);
		}
		set{
			SetTexture("_MainTex", value);
		}
	}
	
	public UnityEngine.Material material{
		get{
			return mainObj as UnityEngine.Material;
		}
		set{
			mainObj = value;
		}
	}
	
	public override void ReleaseObject()
	{
		texDefs = null;
		stremingProp = null;
		// Clears this class's dictionaries before the base unregisters the GUID and drops the
		// material.
		base.ReleaseObject();
	}
	
	public void SetTexture(string prop, DMTexture dmTex)
	{
		if(texDefs == null)
			texDefs = new System.Collections.Generic.Dictionary<string, DMTexture>();
		
		texDefs[prop] = dmTex;
		// Drops any pending streaming entry for this property, so only the texture set here
		// remains.
		DelStremingProp(prop);
		
		(mainObj as UnityEngine.Material).SetTexture(prop, dmTex.mainObj as UnityEngine.Texture);
	}
	
	public void SetTexture(string prop, UnityEngine.Texture tex)
	{
		SetTexture(prop, new DMTexture(tex));
	}
	
	private void Build(DMSimpleJSON.JSONClass json)
	{
		if(!json.ContainsKey("depenTex"))
			return;
		
		DMAssetManager assetMgr = DMAssetManager.instance;
		
		// Each entry maps a shader property name to a texture GUID.
		foreach(var dic in json["depenTex"].AsObject.Dict)
		{
			string TexGUID = dic.Value;
			string TexPath = assetMgr.GetAssetPath(TexGUID);

			if(replaceTexture != null)
			{
				for(int i = 0, len = replaceTexture.Count; i < len; i += 2)
				{
					if(TexPath.Contains(replaceTexture[i]))
					{
						string newTexGUID = replaceTexture[i + 1];
						if(assetMgr.IsGuid(newTexGUID))
							TexGUID = newTexGUID;
						// The first matching substring ends the search, even when its replacement
						// is not accepted as a GUID.
						break;
					}
				}
			}
			
			// A texture already present in the asset manager is used directly.
			UnityEngine.Texture tex = assetMgr.GetAssetObject<UnityEngine.Texture>(TexGUID);
			if(tex == null)
			{
				// Otherwise it is loaded now or, with streaming on, registered to load later for
				// this property.
				if(!IsStremingTexture)
					SetTexture(dic.Key, assetMgr.LoadAssetFromGUID<DMTexture>(TexGUID));
				else
					AddStremingProp(dic.Key, assetMgr.AddStremingTex(this, dic.Key, TexGUID));
			}
			else
			{
				SetTexture(dic.Key, tex);
			}
		}
	}
	
	static public UnityEngine.Material[] ToArray(DMMaterial[] dmMats)
	{
		UnityEngine.Material[] mats = new UnityEngine.Material[dmMats.Length];
		// Unwraps each DMMaterial into its Unity material, keeping order.
		for(int i = -1; ++i < dmMats.Length; )
			mats[i] = dmMats[i].mainObj as UnityEngine.Material;
		return mats;
	}
}
