/*
 * Asks for confirmation before reloading user data from the network, subject to a cooldown
 * measured in local seconds. Loading is allowed when cheVer is set or the last load time plus the
 * cooldown is already below LOCAL_SECOND; otherwise the remaining time is shown. Example: last
 * load 1000, cooldown 600, now 1300 leaves 300 seconds to display.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class gameLoadRequest : FsmStateAction
	{
		public gameLoadRequest()
		{
		
		}

		public override void OnEnter()
		{
            int userDataLoadCoolTime = CDTables.rootJson["tables"]["user"]["dataLoadCoolTime"].AsInt;
            int loadCool = globalGameData.dataLoadCoolTime + userDataLoadCoolTime - gameMgr.instance.LOCAL_SECOND;

            if (globalGameData.cheVer || (globalGameData.dataLoadCoolTime + userDataLoadCoolTime) < gameMgr.instance.LOCAL_SECOND)
            {
                string loadComment = stringMgr.instance.getJsonToStringData("dataLoadComment");
                gameMgr.instance.loadNoticePopupPrefab(loadComment, loadData);
            }
            else
            {
                string loadComment = string.Format(stringMgr.instance.getJsonToStringData("dataLoadCoolTime"), gameMgr.instance.getStringTime4(loadCool));
                gameMgr.instance.systemMessage(loadComment, 3.0f);
            }

            Finish();
        }

        void loadData()
        {
            // Fever value is zeroed before the user data request is sent.
            globalGameData.feverValue = 0.0f;

            CDnetworkMgr.instance.requsetGetUserData(true, false);
        }
	}
}
