using HutongGames.PlayMaker;
using System;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class saintEuipBtn : FsmStateAction
	{
		public FsmGameObject selectObj;

		public override void OnEnter()
		{
			//셀렉트오브젝트의 이름!!
			string equipName = selectObj.Value.name;
			
			//지울테이블테이블
			string tableName = "/DB/tables/user/player/saintEquip";
			//테이블에서 검색
			JSONNode saintEquipJson = CDTables.instance.GetData (tableName.Substring(4));
			
			//같은게 존재한다면 장착을 풀어버린다.
			if (equipName.Equals (saintEquipJson.Value))
			{
				equipName = " ";
			}
			
			//장착하기
			saintEquipJson.Value = equipName;
			
			//업데이트 컨텐트 테이블 변경시 변경되어야함
			//스킬창 업데이트 - 셀렉스오브젝트 이름 보냄.
			gameMgr.instance.skillBtnInit ("skillSummon");
			this.Finish ();
		}
	}
}
