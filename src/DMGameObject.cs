/// <summary>
/// Attached to a scene object, this component rebuilds the object's materials, animation clips,
/// animator controller, NGUI sprite and label assets and TextMesh font from a per-GUID JSON
/// description loaded through the asset manager. Build reads the description, calls the matching
/// Build helpers in a fixed order, then adds a component to each listed child and recurses with a
/// derived GUID. The wrappers it loads are kept in fields so Release can unregister the object and
/// drop them, which also runs on OnDestroy. Instantiate clones a built object and copies these
/// fields onto the clone, registering it under the same GUID.
/// </summary>
public class DMGameObject : UnityEngine.MonoBehaviour
{
    [UnityEngine.HideInInspector]
	public string guid;
	
	/// <summary>
	/// One wrapper per renderer material slot, in the same order as Renderer.sharedMaterials.
	/// </summary>
	private DMMaterial[] matDef;
	private DMAnimation[] aniDef;
	private DMController ctrlDef;
	/// <summary>
	/// Extra loaded objects such as atlases and fonts, recorded by AddCustumDef.
	/// </summary>
	private System.Collections.Generic.List<DMObject> custumDef;
	
	public void SetSharedMaterials(DMMaterial[] mats)
	{
		SetSharedMaterials(gameObject.GetComponent<UnityEngine.Renderer>(), mats);
	}
	
	public void SetSharedMaterials(UnityEngine.Material[] mats)
	{
		SetSharedMaterials(gameObject.GetComponent<UnityEngine.Renderer>(), mats);
	}
	
	public void SetSharedMaterials(UnityEngine.Renderer r, DMMaterial[] mats)
	{
		matDef = mats;
		// Stores the wrappers first, then hands the unwrapped materials to the renderer.
		r.sharedMaterials = DMMaterial.ToArray(matDef);
	}
	
	public void SetSharedMaterials(UnityEngine.Renderer r, UnityEngine.Material[] mats)
	{
		// Each raw material is wrapped through DMMaterial(Material), which looks up its GUID
		// through the asset manager.
		DMMaterial[] dmMats = new DMMaterial[mats.Length];
		for(int i = -1; ++i < mats.Length; )
			dmMats[i] = new DMMaterial(mats[i]);
		
		SetSharedMaterials(r, dmMats);
	}
	
	public DMMaterial material{
		get{
			// With no stored wrappers, wraps Renderer.material with a null GUID; reading
			// Renderer.material makes Unity give this renderer its own material instance.
			return matDef == null || matDef.Length == 0? new DMMaterial(null, gameObject.GetComponent<UnityEngine.Renderer>().material) : matDef[0];
		}
		set{
			// Replaces only slot 0; other stored slots stay as they were.
			if(matDef == null || matDef.Length == 0)
				matDef = new DMMaterial[1];
			
			matDef[0] = value;
			gameObject.GetComponent<UnityEngine.Renderer>().material = value.material;
		}
	}
	
	public void ReallocMaterial()
	{
		UnityEngine.Renderer renderer = gameObject.GetComponent<UnityEngine.Renderer>();
		// Gives the renderer a fresh copy of its shared material; matDef is not updated.
		UnityEngine.Material mat = new UnityEngine.Material(renderer.sharedMaterial);
		renderer.material = mat;
	}
	
	public void SetRuntimeAnimatorController(DMController ctrl)
	{
		ctrlDef = ctrl;
		// ctrl must not be null, and the object needs an Animator.
		gameObject.GetComponent<UnityEngine.Animator>().runtimeAnimatorController = ctrl.runtimeAnimatorController;
	}
	
	private void AddCustumDef(DMObject dmObj)
	{
		// The list is created on first use, so it stays null for objects without extra assets.
		if(custumDef == null)
			custumDef = new System.Collections.Generic.List<DMObject>();
		
		custumDef.Add(dmObj);
	}
	
	private void Clone(DMGameObject src)
	{
		name = src.name;
		guid = src.guid;
		matDef = src.matDef;
		aniDef = src.aniDef;
		ctrlDef = src.ctrlDef;
		// The list is copied so that Release clearing one object's list does not empty the
		// other's; the arrays are shared with the source.
		custumDef = src.custumDef == null ? null : new System.Collections.Generic.List<DMObject>(src.custumDef);
		
		// Registers the clone's own GameObject under the source's GUID.
		DMAssetManager.instance.AddAssetObject(guid, gameObject);
	}
	
	void OnDestroy()
	{
		Release();
	}

	public void Release()
	{
		// Objects built without a GUID were never registered, so there is nothing to remove.
		if(!string.IsNullOrEmpty(guid))
			DMAssetManager.instance.DeleteAssetObject(guid, gameObject);
		
		// Clearing guid makes a second Release, such as from OnDestroy after a manual call, skip
		// unregistering.
		guid = null;
		matDef = null;
		aniDef = null;
		ctrlDef = null;
		
		if(custumDef != null)
			custumDef.Clear();
	}
	
	/// <summary>
	/// Keys in mats are material slot indices as strings.
	/// </summary>
	private void BuildMaterial(DMSimpleJSON.JSONClass mats)
	{
		DMAssetManager assetMgr = DMAssetManager.instance;
		
		UnityEngine.Material[] mts = gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterials;
		DMMaterial[] newMats = new DMMaterial[mts.Length];
		for(int i = -1; ++i < mts.Length; )
		{
			string key = i.ToString();
			// For a renderer with two materials and mats {"1": guid}, slot 0 wraps the existing
			// material with a null GUID and slot 1 is loaded from the asset manager.
			if(mats.ContainsKey(key))
				newMats[i] = assetMgr.LoadAssetFromGUID<DMMaterial>(mats[key]);
			else
				newMats[i] = new DMMaterial(null, mts[i]);
		}
		
		SetSharedMaterials(newMats);
	}
	
	private void BuildAnimation(DMSimpleJSON.JSONArray aniArray, string startGUID)
	{
		DMAssetManager assetMgr = DMAssetManager.instance;

		aniDef = new DMAnimation[aniArray.Count];
		for(int i = -1; ++i < aniArray.Count; )
		{
			aniDef[i] = assetMgr.LoadAssetFromGUID<DMAnimation>(aniArray[i]);
			// Needs an Animation component; each clip is added under its asset name.
			gameObject.GetComponent<UnityEngine.Animation>().AddClip(aniDef[i].mainObj as UnityEngine.AnimationClip, aniDef[i].mainObj.name);
		}
		
		// The start clip is looked up among already loaded objects rather than loaded here.
		if(!string.IsNullOrEmpty(startGUID))
			gameObject.GetComponent<UnityEngine.Animation>().clip = assetMgr.GetAssetObject<UnityEngine.AnimationClip>(startGUID);
	}
	
	private void BuildController(string ctrlGUID)
	{
		DMAssetManager assetMgr = DMAssetManager.instance;

		ctrlDef = assetMgr.LoadAssetFromGUID<DMController>(ctrlGUID);
		if(ctrlDef == null)
		{
			// When no asset is found for the value, it is used as a Resources path instead.
			gameObject.GetComponent<UnityEngine.Animator>().runtimeAnimatorController = UnityEngine.Resources.Load<UnityEngine.RuntimeAnimatorController>(ctrlGUID);
			return;
		}
		
		gameObject.GetComponent<UnityEngine.Animator>().runtimeAnimatorController = ctrlDef.runtimeAnimatorController;
	}
	
	private void Build(string guid)
	{
		if(!string.IsNullOrEmpty(guid))
			Build(guid, (DMSimpleJSON.JSONClass)DMAssetManager.instance.LoadAssetJson(guid + ".json"));
	}
	
	private void Build(string guid, DMSimpleJSON.JSONClass info)
	{
		// Set first so children derive their GUIDs from it.
		this.guid = guid;

		if(info.ContainsKey("depenMat"))
			BuildMaterial(info["depenMat"].AsObject);

		if(info.ContainsKey("depenAni"))
			BuildAnimation(info["depenAni"].AsArray, info["startAni"]);
		
		if(info.ContainsKey("depenController"))
			BuildController(info["depenController"]);
		
		if(info.ContainsKey("depenNgui"))
			BuildNgui(info["depenNgui"].AsObject);

		if(info.ContainsKey("depenFont"))
			BuildFont(info["depenFont"].Value);
		
		// Keys in childs are child indices under this transform.
		DMSimpleJSON.JSONClass childs = info["childs"].AsObject;
		foreach(var child_p in childs.Dict)
		{
			UnityEngine.Transform t =  transform.GetChild(int.Parse(child_p.Key));
			DMGameObject dmGo = t.gameObject.AddComponent<DMGameObject>();
			// A child at index 2 of "abc" is built as "abc/2", and its own children as "abc/2/0"
			// and so on.
			dmGo.Build(string.Format("{0}/{1}", guid, child_p.Key), (DMSimpleJSON.JSONClass)child_p.Value);
		}
	}
	
	// 네기(NGUI) 치명적 파편화 문제 해결 GUID화
	private void BuildNgui(DMSimpleJSON.JSONClass json)
	{
		if(json.ContainsKey("sprite"))
		{
			DMSimpleJSON.JSONClass chk = json["sprite"].AsObject;
			UISprite sprite = gameObject.GetComponent<UISprite>();
			// The atlas is loaded as a GameObject and kept in custumDef so Release can drop it
			// with the rest.
			DMObject atlasDM = DMObject.LoadDMObjectCheckRes(chk["atlas"].Value, typeof(UnityEngine.GameObject), true);
			AddCustumDef(atlasDM);
			sprite.atlas = (atlasDM.mainObj as UnityEngine.GameObject).GetComponent<UIAtlas>();
			sprite.spriteName = chk["spriteName"].Value;
		}
			
		if(json.ContainsKey("label"))
		{
			DMSimpleJSON.JSONClass chk = json["label"].AsObject;
			UILabel label = gameObject.GetComponent<UILabel>();
			
			if(chk.ContainsKey("bitmapFont"))
			{
				// Font assets go through the language-aware loader, so a per-language replacement
				// path is used when one is set.
				DMObject fontDM = DMObject.LoadFontAtlasCheckRes(chk["bitmapFont"].Value, typeof(UnityEngine.GameObject), true);
				AddCustumDef(fontDM);
				label.bitmapFont = (fontDM.mainObj as UnityEngine.GameObject).GetComponent<UIFont>();
			}
			if(chk.ContainsKey("trueTypeFont"))
			{
				DMObject fontDM = DMObject.LoadFontAtlasCheckRes(chk["trueTypeFont"].Value, typeof(UnityEngine.Font), true);
				AddCustumDef(fontDM);
				label.trueTypeFont = fontDM.mainObj as UnityEngine.Font;
			}
		}
	}

	private void BuildFont(string fontGuid)
	{
		DMObject dmObj = DMObject.LoadDMObjectCheckRes(fontGuid, typeof(UnityEngine.Font), true);
		AddCustumDef(dmObj);
		UnityEngine.Font font = dmObj.mainObj as UnityEngine.Font;
		// Needs a TextMesh; its renderer is given the font's material so the glyphs draw with that
		// font.
		gameObject.GetComponent<UnityEngine.TextMesh>().font = font;
		gameObject.GetComponent<UnityEngine.Renderer>().material = font.material;
	}
	
	static public DMGameObject CreateGameObject(string guid, UnityEngine.GameObject obj)
	{
		// The component is added even when guid is empty, giving an unbuilt wrapper.
		DMGameObject dmGen = obj.AddComponent<DMGameObject>();
		
		if(!string.IsNullOrEmpty(guid))
		{
			// Shaders are restored on the whole hierarchy before the build runs.
			DMTransform.RestoreShader(obj.transform);
			dmGen.Build(guid);
		}
		
		return dmGen;
	}
	
	static public DMGameObject Instantiate(DMGameObject src)
	{
		// Unity's copy carries a DMGameObject because src sits on the original GameObject.
		UnityEngine.GameObject dupObj = UnityEngine.Object.Instantiate(src.gameObject);
		DMGameObject dmDup = dupObj.GetComponent<DMGameObject>();
		// Clone copies the wrapper fields and registers the copy under the source GUID.
		dmDup.Clone(src);	
		return dmDup;
	}
	
	static public DMGameObject Instantiate(DMGameObject src, DMInstantiate makeObj)
	{
		DMGameObject dmDup = Instantiate(src);
		
		UnityEngine.Transform tr = dmDup.transform;
		// The parent is set before the local values so position, rotation and scale are relative
		// to the new parent.
		tr.parent		= makeObj.parent	;
		tr.localPosition= makeObj.coor		;
		tr.localRotation= makeObj.angle		;
		tr.localScale	= makeObj.scale		;
		
		return dmDup;
	}
	
	static public DMGameObject Instantiate(DMGameObject src, UnityEngine.Vector3 coor, UnityEngine.Quaternion angle)
	{
		DMGameObject dmDup = Instantiate(src);
		
		UnityEngine.Transform tr = dmDup.transform;
		tr.localPosition = coor;
		tr.localRotation = angle;
		
		return dmDup;
	}
	
	static public DMGameObject GetGameObject(UnityEngine.GameObject obj)
	{
		// Returns null for a null object; otherwise returns the existing component or adds one.
		if(obj == null)
			return null;
		
		DMGameObject dmGo = obj.GetComponent<DMGameObject>();
		
		if(dmGo == null)
			dmGo = obj.AddComponent<DMGameObject>();
		
		return dmGo;
	}
}
