/*
 * Works out the gold left after buying the switched-on buff items item00 to item04 and writes it
 * to storeJs, leaving player gold itself unchanged. The on/off flags are loaded from DMDataPrefs
 * once per run, guarded by the static IsLoad, and saved back after each pass.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	public class FB2SetGoldCheckBuffItem : FsmStateAction
	{
		public  static bool IsLoad = false;
		public FsmString playerJs;
		public FsmString storeJs;
		public override void Reset()
		{
			playerJs = "/DB/user";
			storeJs = "/DB/user/fin/gold";
		}

		public override void OnEnter()
		{
			JSONClass player = JsonPlaymaker.GetJsonFromKey(playerJs.Value, Fsm).AsObject;

			int gold = player["gold"].AsInt;

			JSONNode playerItem = player["item"];

			if (!IsLoad)
			{
				for (int i = -1; ++i < 5;)
				{
					string item = "item0" + i;
					playerItem[item] = DMDataPrefs.GetString("buff/" + item, "false");
				}
				IsLoad = true;
			}

			JSONNode itemTabel = CDTables.instance.GetData ("item");

			for (int i = -1; ++i < 5;)
			{
				string item = "item0" + i;
				// Items already owned or switched off cost nothing. With gold 100, item00 at 60
				// and item01 at 50, item00 is paid and item01 is switched off because only 40
				// remains.
				if (player[item].AsInt > 0 || playerItem[item].AsBool == false)
				{
					continue;
				}

				int price = itemTabel[item]["price"]["value"].AsInt;
				if (gold < price)
				{
					playerItem[item].AsBool = false;
					continue;
				}

				gold -= price;
			}

			for (int i = -1; ++i < 5;)
			{
				string item = "item0" + i;
				DMDataPrefs.SetString("buff/" + item, playerItem[item].Value);
			}

			JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, gold.ToString());

			Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
