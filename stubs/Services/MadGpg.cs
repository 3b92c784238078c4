// Stands in for MadGpg, the Google Play Games sign-in wrapper (see MadSocialInterface).
using UnityEngine;

namespace Mad
{
    public class MadGpg : MadSocialInterface
    {
        private static MadGpg _instance;

        public static MadGpg instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("MadGpg");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MadGpg>();
                }
                return _instance;
            }
        }

        protected override string platformName
        {
            get { return "gp"; }
        }
    }
}
