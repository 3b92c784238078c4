//resourceLoadMgr
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one shared component that loads game prefabs from Resources and runs fixed-size object
/// pools for short-lived effects and text. The static instance getter creates a host GameObject on
/// first use, and adding the component runs Awake, which loads the eagerly held prefabs and
/// registers the instance. The pools are filled later, when Unity calls Start, so pool getters
/// return null until then. getPrefab serves the eagerly loaded prefabs and lazily loads and caches
/// numbered boss and enemy prefabs. Each pool hands out its front object activated and takes
/// objects back deactivated and reset, either at once or after a delay through a coroutine; pools
/// never grow, so a drained pool yields null.
/// </summary>
public class resourceLoadMgr : MonoBehaviour
{
	/// <summary>
	/// Holds the shared component; Awake overwrites it unconditionally, so whichever instance wakes
	/// last becomes the one the getter returns.
	/// </summary>
	static resourceLoadMgr _instance = null;
	public static resourceLoadMgr instance
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so a destroyed
			// instance is replaced by a new host object here.
			if(_instance == null)
			{
				// Constructing the GameObject with the component type adds it at once, which runs
				// Awake (loading prefabs and setting _instance) before this assignment; the pools
				// come only later, when Unity calls Start.
				_instance = new GameObject ("resourceLoadMgr", typeof(resourceLoadMgr)).GetComponent<resourceLoadMgr>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		// load comes first so that getPrefab and the pool builders in Start find their prefab
		// fields filled; it also reallocates boss and enemy, dropping any entries cached by
		// earlier getPrefab calls.
		load ();

		_instance = this;
	}

	void Start()
	{
		// Pools are built in Start, not Awake; the builders look up "UI Root" and "game Root" with
		// GameObject.Find, which sees only active objects, so a missing or inactive root makes
		// them throw.
		initPool ();
		DMScene.DontDestroyOnScene(gameObject);
	}

	/// <summary>
	/// Sizes the boss array; getPrefab handles exactly boss0 through boss43, one case per slot, so
	/// a 44th name would need both a new case and a larger count.
	/// </summary>
	private const int bossListCount = 44;
	/// <summary>
	/// Same rule for enemies: 13 slots match the cases enemy0 through enemy12.
	/// </summary>
	private const int enemyListCount = 13;
	/// <summary>
	/// Pool sizes: each builder instantiates exactly this many copies and no code adds more, so,
	/// for example, the 31st damage effect requested while 30 are out gets null.
	/// </summary>
	private const int speechBubbleListCount = 5;
	private const int damageEffectListCount = 30;
	private const int damageTextListCount = 30;
	private const int criticalDamageTextListCount = 20;
	private const int specialSkillListCount = 4;
	private const int getUpTextListCount = 10;
	private const int fever_efcListCount = 10;
	/// <summary>
	/// When set before initPool runs, no pool is built and every get...Item call returns null;
	/// being static, it affects every instance.
	/// </summary>
	public static bool notCreate = false;
	public GameObject speechBubble;
	public GameObject damageEffect;
	public GameObject damageText;
	public GameObject criticalDamageText;
	public GameObject fever_efc;
	public GameObject player;
	public GameObject getUpText;
	public GameObject playerPastLife;
	public GameObject fellowUpgrade;
	/// <summary>
	/// boss and enemy act as lazy caches indexed by the number in the requested name; load replaces
	/// them with fresh all-null arrays.
	/// </summary>
	public GameObject[] boss;
	public GameObject[] enemy;
	public GameObject gargoyle;
	public GameObject boss1000;
	public GameObject boss1001;
	public GameObject boss1002;
	public GameObject boss1003;
	public GameObject boss1004;
	public GameObject uiEffect;
	public GameObject specialSkill;

	/// <summary>
	/// Each list holds only the idle objects of its pool; objects handed out are removed and come
	/// back through the matching set method.
	/// </summary>
	List<GameObject> speechBubbleList = new List<GameObject>(speechBubbleListCount);
	List<GameObject> damageEffectList = new List<GameObject>(damageEffectListCount);
	List<GameObject> damageTextList = new List<GameObject>(damageTextListCount);
	List<GameObject> criticalDamageTextList = new List<GameObject>(criticalDamageTextListCount);

	List<GameObject> specialSkillList = new List<GameObject>(specialSkillListCount);
	List<GameObject> getUpTextList = new List<GameObject>(getUpTextListCount);
	List<GameObject> fever_efcList = new List<GameObject>(fever_efcListCount);

	static Dictionary<string,int> adi = null;

	/// <summary>
	/// Each builder clears its list before instantiating, so a second call starts the idle lists
	/// over with new copies, and objects made by the first call are no longer tracked by the lists.
	/// </summary>
	public void initPool()
	{
		if(notCreate)
			return;

		initFever_efcPool ();
		initgetUpTextPool ();

		initSpeechBubblePool ();
		initDamageEffectPool ();
		initDamageTextPool ();
		initCriticalDamageTextPool ();
		initSpecialSkillPool ();
	}

	/// <summary>
	/// Allocates the boss and enemy caches and eagerly loads every prefab that is not numbered; a
	/// path that finds nothing, or an asset that is not a GameObject, leaves its field null through
	/// the as cast.
	/// </summary>
	public void load()
	{
		boss = new GameObject[bossListCount];
		enemy = new GameObject[enemyListCount];

		gargoyle = Resources.Load ("prefab/gargoyle/gargoyle") as GameObject;

		speechBubble = Resources.Load ("prefab/speechBubble") as GameObject;
		damageEffect = Resources.Load ("prefab/damage_efc") as GameObject;
		damageText = Resources.Load ("prefab/damageText") as GameObject;
		criticalDamageText = Resources.Load ("prefab/criticalDamageText") as GameObject;
		fever_efc = Resources.Load ("prefab/fever_efc") as GameObject;
		player = Resources.Load ("prefab/player") as GameObject;
		getUpText = Resources.Load ("prefab/getUpText") as GameObject;
		playerPastLife = Resources.Load ("prefab/playerPastLife") as GameObject;
		fellowUpgrade = Resources.Load ("prefab/fellowUpgrade") as GameObject;
		boss1000 = Resources.Load("prefab/boss1000") as GameObject;
		boss1001 = Resources.Load("prefab/boss1001") as GameObject;
		boss1002 = Resources.Load("prefab/boss1002") as GameObject;
		boss1003 = Resources.Load("prefab/boss1003") as GameObject;
		boss1004 = Resources.Load("prefab/boss1004") as GameObject;
		uiEffect = Resources.Load ("prefab/ui_efc") as GameObject;
		specialSkill = Resources.Load("prefab/specialSkill") as GameObject;
	}

	/// <summary>
	/// Maps a name to a prefab: "player" and boss1000 to boss1004 come from fields filled by load,
	/// while bossN and enemyN are loaded from "prefab/" plus the name on first request and cached
	/// in slot N. For "boss7", path becomes "prefab/boss7" and the result is stored in boss[7].
	/// Matching is exact and case-sensitive; any other name, including ones load filled such as
	/// "gargoyle", returns null.
	/// </summary>
	public GameObject getPrefab(string name)
	{
		string path = string.Empty;
		switch (name) {
		case "player":
			return player;
		case "boss0":
			// A failed load leaves the slot null, so each later request for that name calls
			// Resources.Load again; every numbered case below repeats this pattern with its own
			// index.
			if(boss [0] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [0] = Resources.Load (path) as GameObject;
			}
			return boss [0];
		case "boss1":
			if(boss [1] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [1] = Resources.Load (path) as GameObject;
			}
			return boss [1];
		case "boss2":
			if(boss [2] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [2] = Resources.Load (path) as GameObject;
			}
			return boss [2];
		case "boss3":
			if(boss [3] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [3] = Resources.Load (path) as GameObject;
			}
			return boss [3];
		case "boss4":
			if(boss [4] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [4] = Resources.Load (path) as GameObject;
			}
			return boss [4];
		case "boss5":
			if(boss [5] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [5] = Resources.Load (path) as GameObject;
			}
			return boss [5];
		case "boss6":
			if(boss [6] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [6] = Resources.Load (path) as GameObject;
			}
			return boss [6];
		case "boss7":
			if(boss [7] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [7] = Resources.Load (path) as GameObject;
			}
			return boss [7];
		case "boss8":
			if(boss [8] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [8] = Resources.Load (path) as GameObject;
			}
			return boss [8];
		case "boss9":
			if(boss [9] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [9] = Resources.Load (path) as GameObject;
			}
			return boss [9];
		case "boss10":
			if(boss [10] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [10] = Resources.Load (path) as GameObject;
			}
			return boss [10];
		case "boss11":
			if(boss [11] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [11] = Resources.Load (path) as GameObject;
			}
			return boss [11];
		case "boss12":
			if(boss [12] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [12] = Resources.Load (path) as GameObject;
			}
			return boss [12];
		case "boss13":
			if(boss [13] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [13] = Resources.Load (path) as GameObject;
			}
			return boss [13];
		case "boss14":
			if(boss [14] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [14] = Resources.Load (path) as GameObject;
			}
			return boss [14];
		case "boss15":
			if(boss [15] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [15] = Resources.Load (path) as GameObject;
			}
			return boss [15];
		case "boss16":
			if(boss [16] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [16] = Resources.Load (path) as GameObject;
			}
			return boss [16];
		case "boss17":
			if(boss [17] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [17] = Resources.Load (path) as GameObject;
			}
			return boss [17];
		case "boss18":
			if(boss [18] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [18] = Resources.Load (path) as GameObject;
			}
			return boss [18];
		case "boss19":
			if(boss [19] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [19] = Resources.Load (path) as GameObject;
			}
			return boss [19];
		case "boss20":
			if(boss [20] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [20] = Resources.Load (path) as GameObject;
			}
			return boss [20];
		case "boss21":
			if(boss [21] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [21] = Resources.Load (path) as GameObject;
			}
			return boss [21];
		case "boss22":
			if(boss [22] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [22] = Resources.Load (path) as GameObject;
			}
			return boss [22];
		case "boss23":
			if(boss [23] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [23] = Resources.Load (path) as GameObject;
			}
			return boss [23];
		case "boss24":
			if(boss [24] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [24] = Resources.Load (path) as GameObject;
			}
			return boss [24];
		case "boss25":
			if(boss [25] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [25] = Resources.Load (path) as GameObject;
			}
			return boss [25];
		case "boss26":
			if(boss [26] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [26] = Resources.Load (path) as GameObject;
			}
			return boss [26];
		case "boss27":
			if(boss [27] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [27] = Resources.Load (path) as GameObject;
			}
			return boss [27];
		case "boss28":
			if(boss [28] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [28] = Resources.Load (path) as GameObject;
			}
			return boss [28];
		case "boss29":
			if(boss [29] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [29] = Resources.Load (path) as GameObject;
			}
			return boss [29];
		case "boss30":
			if(boss [30] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [30] = Resources.Load (path) as GameObject;
			}
			return boss [30];
		case "boss31":
			if(boss [31] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [31] = Resources.Load (path) as GameObject;
			}
			return boss [31];
		case "boss32":
			if(boss [32] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [32] = Resources.Load (path) as GameObject;
			}
			return boss [32];
		case "boss33":
			if(boss [33] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [33] = Resources.Load (path) as GameObject;
			}
			return boss [33];
		case "boss34":
			if(boss [34] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [34] = Resources.Load (path) as GameObject;
			}
			return boss [34];
		case "boss35":
			if(boss [35] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [35] = Resources.Load (path) as GameObject;
			}
			return boss [35];
		case "boss36":
			if(boss [36] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [36] = Resources.Load (path) as GameObject;
			}
			return boss [36];
		case "boss37":
			if(boss [37] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [37] = Resources.Load (path) as GameObject;
			}
			return boss [37];
		case "boss38":
			if(boss [38] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [38] = Resources.Load (path) as GameObject;
			}
			return boss [38];
		case "boss39":
			if(boss [39] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [39] = Resources.Load (path) as GameObject;
			}
			return boss [39];
		case "boss40":
			if(boss [40] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [40] = Resources.Load (path) as GameObject;
			}
			return boss [40];
		case "boss41":
			if(boss [41] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [41] = Resources.Load (path) as GameObject;
			}
			return boss [41];
		case "boss42":
			if(boss [42] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [42] = Resources.Load (path) as GameObject;
			}
			return boss [42];
		case "boss43":
			if(boss [43] == null)
			{
				path = string.Format ("prefab/{0}", name);
				boss [43] = Resources.Load (path) as GameObject;
			}
			return boss [43];
		case "boss1000":
			return boss1000;
		case "boss1001":
			return boss1001;
		case "boss1002":
			return boss1002;
		case "boss1003":
			return boss1003;
		case "boss1004":
			return boss1004;
		// Enemy names follow the same lazy-load-and-cache pattern on the enemy array, which, like
		// boss, must already have been allocated by load.
		case "enemy0":
			if(enemy[0] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [0] = Resources.Load(path) as GameObject;
			}
			return enemy [0];
		case "enemy1":
			if(enemy[1] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [1] = Resources.Load(path) as GameObject;
			}
			return enemy [1];
		case "enemy2":
			if(enemy[2] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [2] = Resources.Load(path) as GameObject;
			}
			return enemy [2];
		case "enemy3":
			if(enemy[3] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [3] = Resources.Load(path) as GameObject;
			}
			return enemy [3];
		case "enemy4":
			if(enemy[4] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [4] = Resources.Load(path) as GameObject;
			}
			return enemy [4];
		case "enemy5":
			if(enemy[5] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [5] = Resources.Load(path) as GameObject;
			}
			return enemy [5];
		case "enemy6":
			if(enemy[6] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [6] = Resources.Load(path) as GameObject;
			}
			return enemy [6];
		case "enemy7":
			if(enemy[7] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [7] = Resources.Load(path) as GameObject;
			}
			return enemy [7];
		case "enemy8":
			if(enemy[8] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [8] = Resources.Load(path) as GameObject;
			}
			return enemy [8];
		case "enemy9":
			if(enemy[9] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [9] = Resources.Load(path) as GameObject;
			}
			return enemy [9];
		case "enemy10":
			if(enemy[10] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [10] = Resources.Load(path) as GameObject;
			}
			return enemy [10];
		case "enemy11":
			if(enemy[11] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [11] = Resources.Load(path) as GameObject;
			}
			return enemy [11];
		case "enemy12":
			if(enemy[12] == null)
			{
				path = string.Format ("prefab/{0}", name);
				enemy [12] = Resources.Load(path) as GameObject;
			}
			return enemy [12];
		}
		// Reached only for names that no case matches.
		return null;
	}

	/// <summary>
	/// Builds the fever pool as inactive copies parented under the "UI Root" object at 0.7 scale.
	/// </summary>
	private void initFever_efcPool()
	{
		fever_efcList.Clear ();
		//初始化Fever
		GameObject fever_efcIt;
		for (int i = 0; i < fever_efcListCount; i++) {
			fever_efcIt = Instantiate (fever_efc);
			// Instantiate names a copy after the prefab with "(Clone)" appended; copying the
			// prefab name keeps pooled objects named exactly like the prefab.
			fever_efcIt.name = fever_efc.name;
			// Find runs once per copy; if no active "UI Root" exists it returns null and reading
			// transform throws. Scale is set after parenting, so 0.7 is the local scale under the
			// root.
			fever_efcIt.transform.parent = GameObject.Find ("UI Root").transform;
			fever_efcIt.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
			fever_efcIt.SetActive (false);
			fever_efcList.Add (fever_efcIt);
		}
	}
	/// <summary>
	/// Hands out the idle object at the front, activated, and returns null when every copy is out.
	/// Remove deletes that same first entry, shifting the rest forward.
	/// </summary>
	public GameObject getFever_efcItem()
	{
		if (fever_efcList.Count == 0) {
			return null;
		}
		GameObject fever_efcTemp = fever_efcList [0];
		fever_efcTemp.SetActive (true);
		fever_efcList.Remove (fever_efcTemp);
		return fever_efcTemp;
	}
	/// <summary>
	/// Puts an object at the back of the list, so idle objects are reused in the order they came
	/// back. Unity's bool conversion skips null and destroyed objects. There is no duplicate check:
	/// an object returned twice sits in the list twice and can be handed to two callers.
	/// </summary>
	public void setFever_efcItem(GameObject fever_efcTemp)
	{
		if (fever_efcTemp) {
			fever_efcTemp.SetActive (false);
			fever_efcTemp.transform.localRotation = Quaternion.identity;
			fever_efcList.Add (fever_efcTemp);
		}
	}
	/// <summary>
	/// Delayed return: the coroutine runs on this component, waits endTime seconds of scaled game
	/// time, then calls the immediate overload. If this component's GameObject is deactivated or
	/// destroyed first, the coroutine stops and the object never returns to the pool.
	/// </summary>
	public void setFever_efcItem(GameObject item, float endTime)
	{
		StartCoroutine (fever_efcItem (item, endTime));
	}
	private IEnumerator fever_efcItem(GameObject item, float endTime)
	{
		yield return new WaitForSeconds (endTime);
		setFever_efcItem (item);
	}

	/// <summary>
	/// Built the same way as the fever pool: getUpTextListCount copies under "UI Root" at 0.7
	/// scale, all inactive.
	/// </summary>
	private void initgetUpTextPool()
	{
		getUpTextList.Clear ();
		//初始化getUpText
		GameObject getUpTextTemp;
		for (int i = 0; i < getUpTextListCount; i++) {
			getUpTextTemp = Instantiate (getUpText);
			getUpTextTemp.name = getUpText.name;
			getUpTextTemp.transform.parent = GameObject.Find ("UI Root").transform;
			getUpTextTemp.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
			getUpTextTemp.SetActive (false);
			getUpTextList.Add (getUpTextTemp);
		}
	}
	/// <summary>
	/// Same front-of-list handout as getFever_efcItem, null when the pool is empty.
	/// </summary>
	public GameObject getgetUpTextItem()
	{
		if (getUpTextList.Count == 0) {
			return null;
		}
		GameObject getUpTextTemp = getUpTextList [0];
		getUpTextTemp.SetActive (true);
		getUpTextList.Remove (getUpTextTemp);
		return getUpTextTemp;
	}
	/// <summary>
	/// Besides deactivating and clearing rotation, rewinds the alpha and position tweens on the
	/// child named "getUpText"; a missing child or tween throws here before the object is
	/// re-listed. Unlike the damage text pools, the tweens' enabled state is left as it is.
	/// </summary>
	public void setgetUpTextItem(GameObject getUpTextTemp)
	{
		if (getUpTextTemp) {
			getUpTextTemp.SetActive (false);
			getUpTextTemp.transform.localRotation = Quaternion.identity;
			TweenAlpha TweenAlphaTemp = getUpTextTemp.transform.FindChild("getUpText").GetComponent<TweenAlpha>();
			TweenAlphaTemp.ResetToBeginning ();
			TweenPosition TweenPositionTemp = getUpTextTemp.transform.FindChild("getUpText").GetComponent<TweenPosition>();
			TweenPositionTemp.ResetToBeginning ();
			getUpTextList.Add (getUpTextTemp);
		}
	}

	/// <summary>
	/// Speech bubbles go under "game Root" at scale 1 rather than under "UI Root", and only five
	/// copies exist.
	/// </summary>
	private void initSpeechBubblePool()
	{
		speechBubbleList.Clear ();
		//初始化speechBubble
		GameObject speechBubbleTemp;
		for (int i = 0; i < speechBubbleListCount; i++) {
			speechBubbleTemp = Instantiate (speechBubble);
			speechBubbleTemp.transform.parent = GameObject.Find ("game Root").transform;
			speechBubbleTemp.transform.localScale = new Vector3 (1f, 1f, 1f);
			speechBubbleTemp.name = speechBubble.name;
			speechBubbleTemp.SetActive (false);
			speechBubbleList.Add (speechBubbleTemp);
		}
	}
	public GameObject getSpeechBubbleItem()
	{
		if (speechBubbleList.Count == 0) {
			return null;
		}
		GameObject speechBubbleTemp = speechBubbleList [0];
		speechBubbleTemp.SetActive (true);
		speechBubbleList.Remove (speechBubbleTemp);
		return speechBubbleTemp;
	}
	/// <summary>
	/// Only deactivates and re-lists; rotation and any other state a caller changed carry over to
	/// the next handout.
	/// </summary>
	public void setSpeechBubbleItem(GameObject speechBubble)
	{
		if (speechBubble) {
			speechBubble.SetActive (false);
			speechBubbleList.Add (speechBubble);
		}
	}

	/// <summary>
	/// Damage effects get no parent, so the copies stay at the scene root.
	/// </summary>
	private void initDamageEffectPool()
	{
		damageEffectList.Clear ();
		//初始化DamageEffect
		GameObject damageEffectTemp;
		for (int i = 0; i < damageEffectListCount; i++) {
			damageEffectTemp = Instantiate (damageEffect);
			damageEffectTemp.name = damageEffect.name;
			damageEffectTemp.SetActive (false);
			damageEffectList.Add (damageEffectTemp);
		}
	}
	public GameObject getDamageEffectItem()
	{
		if (damageEffectList.Count == 0) {
			return null;
		}
		GameObject damageEffectTemp = damageEffectList [0];
		damageEffectTemp.SetActive (true);
		damageEffectList.Remove (damageEffectTemp);
		return damageEffectTemp;
	}
	/// <summary>
	/// Resets rotation and the Spine skeleton's horizontal flip, so a caller that flipped or
	/// rotated an effect does not pass that on to the next user; the object needs a
	/// SkeletonAnimation component or this throws.
	/// </summary>
	public void setDamageEffectItem(GameObject damageEffect)
	{
		if (damageEffect) {
			damageEffect.SetActive (false);
			damageEffect.transform.localRotation = Quaternion.identity;
			Spine.Unity.SkeletonAnimation damageEffectSkeletonAnimation = damageEffect.GetComponent<Spine.Unity.SkeletonAnimation>();
			damageEffectSkeletonAnimation.skeleton.FlipX = false;
			damageEffectList.Add (damageEffect);
		}
	}
	/// <summary>
	/// Delayed return with the same coroutine rules as the timed setFever_efcItem overload.
	/// </summary>
	public void setDamageEffectItem(GameObject item, float endTime)
	{
		StartCoroutine (damageEffectItem (item, endTime));
	}
	private IEnumerator damageEffectItem(GameObject item, float endTime)
	{
		yield return new WaitForSeconds (endTime);
		setDamageEffectItem (item);
	}

	/// <summary>
	/// Like damage effects, damage text copies are left unparented at the scene root.
	/// </summary>
	private void initDamageTextPool()
	{
		damageTextList.Clear ();
		//初始化DamageText
		GameObject damageTextTemp;
		for (int i = 0; i < damageTextListCount; i++) {
			damageTextTemp = Instantiate (damageText);
			damageTextTemp.name = damageText.name;
			damageTextTemp.SetActive (false);
			damageTextList.Add (damageTextTemp);
		}
	}
	public GameObject getDamageTextItem()
	{
		if (damageTextList.Count == 0) {
			return null;
		}
		GameObject damageTextTemp = damageTextList [0];
		damageTextTemp.SetActive (true);
		damageTextList.Remove (damageTextTemp);
		return damageTextTemp;
	}
	/// <summary>
	/// Rewinds the alpha and position tweens on the child "damageTextLabel" and enables them before
	/// deactivating, so they play from the start once getDamageTextItem activates the object again.
	/// </summary>
	public void setDamageTextItem(GameObject damageText)
	{
		if (damageText) {
			//tween
			TweenAlpha TweenAlphaTemp = damageText.transform.FindChild ("damageTextLabel").GetComponent<TweenAlpha> ();
			TweenAlphaTemp.ResetToBeginning ();
			TweenAlphaTemp.enabled = true;
			TweenPosition TweenPositionTemp = damageText.transform.FindChild ("damageTextLabel").GetComponent<TweenPosition> ();
			TweenPositionTemp.ResetToBeginning ();
			TweenPositionTemp.enabled = true;
			damageText.SetActive (false);
			damageTextList.Add (damageText);
		}
	}
	/// <summary>
	/// Delayed return; the object stays checked out for endTime seconds, which counts against the
	/// pool's 30 copies.
	/// </summary>
	public void setDamageTextItem(GameObject item, float endTime)
	{
		StartCoroutine (damageTextItem (item, endTime));
	}
	private IEnumerator damageTextItem(GameObject item, float endTime)
	{
		yield return new WaitForSeconds (endTime);
		setDamageTextItem (item);
	}

	private void initCriticalDamageTextPool()
	{
		criticalDamageTextList.Clear ();
		//初始化criticalDamageText
		GameObject criticalDamageTextTemp;
		for (int i = 0; i < criticalDamageTextListCount; i++) {
			criticalDamageTextTemp = Instantiate (criticalDamageText);
			criticalDamageTextTemp.name = criticalDamageText.name;
			criticalDamageTextTemp.SetActive (false);
			criticalDamageTextList.Add (criticalDamageTextTemp);
		}
	}
	public GameObject getCriticalDamageTextItem()
	{
		if (criticalDamageTextList.Count == 0) {
			return null;
		}
		GameObject criticalDamageTextTemp = criticalDamageTextList [0];
		criticalDamageTextTemp.SetActive (true);
		criticalDamageTextList.Remove (criticalDamageTextTemp);
		return criticalDamageTextTemp;
	}
	/// <summary>
	/// Same reset as damage text, but the label's second tween is TweenScale rather than
	/// TweenPosition; both prefabs must name their label child "damageTextLabel".
	/// </summary>
	public void setCriticalDamageTextItem(GameObject criticalDamageText)
	{
		if (criticalDamageText) {
			//tween
			TweenAlpha TweenAlphaTemp = criticalDamageText.transform.FindChild ("damageTextLabel").GetComponent<TweenAlpha> ();
			TweenAlphaTemp.ResetToBeginning ();
			TweenAlphaTemp.enabled = true;
			TweenScale TweenScaleTemp = criticalDamageText.transform.FindChild ("damageTextLabel").GetComponent<TweenScale> ();
			TweenScaleTemp.ResetToBeginning ();
			TweenScaleTemp.enabled = true;
			criticalDamageText.SetActive (false);
			criticalDamageTextList.Add (criticalDamageText);
		}
	}
	/// <summary>
	/// Delayed return through a coroutine on this component, with the same stop conditions as the
	/// other timed overloads.
	/// </summary>
	public void setCriticalDamageTextItem(GameObject item, float endTime)
	{
		StartCoroutine (criticalDamageTextItem (item, endTime));
	}
	private IEnumerator criticalDamageTextItem(GameObject item, float endTime)
	{
		yield return new WaitForSeconds (endTime);
		setCriticalDamageTextItem (item);
	}

	/// <summary>
	/// Special-skill copies are unparented like damage effects; with four copies, a fifth request
	/// while all are out gets null.
	/// </summary>
	private void initSpecialSkillPool()
	{
		specialSkillList.Clear ();
		//初始化specialSkill
		GameObject specialSkillTemp;
		for (int i = 0; i < specialSkillListCount; i++) {
			specialSkillTemp = Instantiate (specialSkill);
			specialSkillTemp.name = specialSkill.name;
			specialSkillTemp.SetActive (false);
			specialSkillList.Add (specialSkillTemp);
		}
	}
	public GameObject getSpecialSkillItem()
	{
		if (specialSkillList.Count == 0) {
			return null;
		}
		GameObject specialSkillTemp = specialSkillList [0];
		specialSkillTemp.SetActive (true);
		specialSkillList.Remove (specialSkillTemp);
		return specialSkillTemp;
	}
	/// <summary>
	/// Like speech bubbles, only deactivates and re-lists, with no rotation or animation reset.
	/// </summary>
	public void setspecialSkillItem(GameObject specialSkill)
	{
		if (specialSkill) {
			specialSkill.SetActive (false);
			specialSkillList.Add (specialSkill);
		}
	}
	/// <summary>
	/// Delayed return; keeps the object checked out for endTime seconds before the immediate
	/// overload puts it back.
	/// </summary>
	public void setspecialSkillItem(GameObject item, float endTime)
	{
		StartCoroutine (specialSkillItem (item, endTime));
	}
	private IEnumerator specialSkillItem(GameObject item, float endTime)
	{
		yield return new WaitForSeconds (endTime);
		setspecialSkillItem (item);
	}
		
}
