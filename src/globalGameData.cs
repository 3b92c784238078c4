/// <summary>
/// Holds game-wide settings in one static class: a payType enum, the language enum, a struct of
/// character stats with hp and damage values as numUnitAlphabet, option key names (two of which
/// soundMgr reads from PlayerPrefs), build flags, limits, timings, and the fever step thresholds
/// with attack bonuses. The static fields are mutable state shared across the game, while the
/// consts are fixed at compile time. getLanguage maps the language setting to a string table
/// column: "kor" for kr and "eng" for every other language, which stringMgr uses to pick text.
/// </summary>
public static class globalGameData
{
	public enum payType
	{
		gold = 0,
		cash = 1,
		mapae = 2,
		mileage = 3,
		soulStone = 4,
		jungsu = 5,
		exp = 6,
		cfBoost = 7,
		eventType = 8,
		highMapae = 9
	}

	public enum languageType
	{
		kr,
		en,
		jp,
		cn,
		tw,
		de,
		fr,
		es,
		id
	}

	public struct characterState
	{
		public numUnitAlphabet hp;
		public numUnitAlphabet damage;
		public numUnitAlphabet skillDamage;
		public float attackSpeed;
		public float attackRange;
		public float attackOnDelay;
		public float skillAttackOnDelay;
		public float skillChance;
		public float skillCoolTime;
		public float critical;
		public float deadly;
		public float evasion;
		public float moveSpeed;
		public int grade;
		public int upgradeValue;
		public int skillType;
	}

	public const string autoSkillOnOff = "autoSkillOnOff";
	public const string cameraSizeOption = "cameraSizeOption";
	public const string damageOnOff = "damageOnOff";
	public const string fbLogin = "fbLogin";
	public const string gcLogin = "gcLogin";
	public const string gpgLogin = "gpgLogin";
	public const string musicOption = "musicOption";
	public const string relicSort = "relicSort";
	public const string soundOption = "soundOption";
	public const string speechOnOff = "speechOnOff";

	public static bool cheVer = false;
	public static bool DHVer = true;
	public static bool googlePlus = true;
	public static bool iphonX = false;
	public static bool mainTitleScene = false;

	public const string clientType = "G";
	public const string clientVer = "1.0.0";
	public const int clientVerNum = 1;
	public const string email = "help@cartoondungeon.example";

	public static bool banGame = false;
	public static bool loadGusetID = false;
	public static bool oneCheck = false;
	public static languageType gameLanguageType = languageType.kr;

	public const int maxStageCount = 100;
	public const int dayTime24Hour = 86400;
	public const int eventTimeDay = 86400;
	public const int dataLoadCoolTime = 3600;
	public const int summonTime = 30;
	public const int summonCoolTime = 300;

	public const int equipMaxLevel = 5;
	public const int fellowMaxCombat = 5;
	public const int fellowGradeUpValue = 10;
	public const int saintRewardCash = 10;
	public const int saintRewardJungsu = 30;

	public const float costumSkillAddDamage = 1.2f;
	public const float debuffTime = 3f;
	public const float bossDebuffTime = 1.5f;
	public const float speechBubbleTime = 2f;
	public const float speechBubbleZenTime = 5f;
	public const int speechBubbleRate = 30;
	public const float soundVolume = 1f;

	public static float feverValue = 0f;
	public static int feverCurrentStep = 0;
	public const float oneStepValue = 1000f;
	public const float twoStepValue = 2000f;
	public const float threeStepValue = 3000f;
	public const float fourStepValue = 4000f;
	public const float oneStepAttackPer = 10f;
	public const float twoStepAttackPer = 20f;
	public const float threeStepAttackPer = 30f;
	public const int cfBufValue = 2;

	public static string getLanguage()
	{
		return gameLanguageType == languageType.kr ? "kor" : "eng";
	}
}
