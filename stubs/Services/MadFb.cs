// Stands in for MadFb, the Facebook sign-in wrapper (see MadSocialInterface).
using UnityEngine;

namespace Mad
{
    public class MadFb : MadSocialInterface
    {
        private static MadFb _instance;

        public static MadFb instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("MadFb");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MadFb>();
                }
                return _instance;
            }
        }

        protected override string platformName
        {
            get { return "fb"; }
        }
    }
}
