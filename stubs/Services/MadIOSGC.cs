// Stands in for MadIOSGC, the iOS Game Center sign-in wrapper (see MadSocialInterface).
using UnityEngine;

namespace Mad
{
    public class MadIOSGC : MadSocialInterface
    {
        private static MadIOSGC _instance;

        public static MadIOSGC instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("MadIOSGC");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MadIOSGC>();
                }
                return _instance;
            }
        }

        protected override string platformName
        {
            get { return "gc"; }
        }
    }
}
