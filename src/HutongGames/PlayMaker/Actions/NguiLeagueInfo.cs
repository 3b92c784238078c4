/*
 * Builds a scroll list of league headers, user cards and partitions from two JSON sources and then
 * lays it out. OnEnter groups card indices by each card's "league" value into leagueList.
 * CreateObject clones the template objects under the scroll object with predictable names, and
 * ObjectPoisition finds those clones by name and stacks each league's header, partition and card
 * grid vertically. Serialize pushes JSON values into the cloned widgets. The steps must run in
 * this order because the layout depends on both the names and the grouping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB3")]
	[TooltipAttribute("NguiLeagueInfo list. note : FB3 Only Action.")]
	public class NguiLeagueInfo : FsmStateAction
	{
		#region field.
		[RequiredField]
		public FsmGameObject scrollGameObject;
		
		[RequiredField]
		public FsmGameObject leagueGameObject;
		
		[RequiredField]
		public FsmGameObject cardGameObject;

		[RequiredField]
		public FsmGameObject partitionGameObject;

		[RequiredField]
		public FsmString jsUserCharacterData;

		[RequiredField]
		public FsmString jsTableLeagueInfoData;

		public FsmInt cardLineX;

		private DMSimpleJSON.JSONNode jsonUserCharacters;
		private DMSimpleJSON.JSONNode jsonLeagueInfo;

		private int cardCount  = 0;
		private int leagueCount = 0;

		/// <summary>
		/// One list per league, indexed by league number, holding card indices as strings; these
		/// strings are also the names given to the card clones.
		/// </summary>
		List<List<string>> leagueList = new List<List<string>>();

		#endregion

		#region base method.

		public override void Reset()
		{
			leagueGameObject = null;
			jsUserCharacterData = "/DB/userAllCardList";
			jsTableLeagueInfoData = "/DB/leagueInfo";
			cardLineX = 4;
		}
		
		public override void OnEnter()
		{

			jsonUserCharacters = jsUserCharacterData.Value.GetJsonFromKey(Fsm);
			jsonLeagueInfo = jsTableLeagueInfoData.Value.GetJsonFromKey(Fsm);

			cardCount	= jsonUserCharacters.Count;
			leagueCount	= jsonLeagueInfo.Count;

			int leagueIndex	 = 0;
			// The field survives between entries of the state, so without clearing, cards from an
			// earlier run would stay grouped.
			leagueList.Clear();

			//create new list needs.
			for ( int i = 0; i < leagueCount; i++ )
			{
				leagueList.Add( new List<string> () );
			}

			//list add.
			for ( int i = 0 ; i < jsonUserCharacters.Count ; i++ )
			{
				// User cards are looked up by the string keys "0", "1", ... rather than by
				// position.
				var json = jsonUserCharacters[ i.ToString() ];
				leagueIndex = json["league"].AsInt;
				// The league value is used directly as a list index, so it must lie in
				// 0..leagueCount-1.
				leagueList[leagueIndex].Add( i.ToString() );
			}

			CreateObject();
			ObjectPoisition();

			Finish();
		}
		#endregion

		#region protected.

		void CreateObject()
		{
			Vector3 pos = Vector3.zero;
			Vector3 angle = Vector3.up;

			Transform parent = (scrollGameObject == null) ? null : scrollGameObject.Value.transform;

			var createObject	= leagueGameObject.Value;
			var leagueArray		= jsonLeagueInfo.AsArray;
			for(int i = 0; i < leagueCount; i++) {
				// Each clone starts at the parent's local origin with the template's scale;
				// ObjectPoisition moves it later.
				var go = DMScene.InstantiateOnScene(createObject, pos, Quaternion.Euler(angle)).transform;
				go.parent = parent;
				go.localPosition = pos;
				go.localScale = createObject.transform.localScale;
				// The name "leagueInfo{i}" is how ObjectPoisition finds header i again, and header
				// i is filled from element i of the league array.
				go.name = string.Format("leagueInfo{0}", i);
				
				Serialize(go, leagueArray[i]);
			}
			
			createObject	= cardGameObject.Value;
			for ( int i = 0; i < cardCount; i++ )
			{
				var go = DMScene.InstantiateOnScene( createObject, pos, Quaternion.Euler( angle ) ).transform;
				go.parent = parent;
				go.localPosition = pos;
				go.localScale = createObject.transform.localScale;
				// Card clones are named by their bare index, which matches the strings stored in
				// leagueList.
				go.name = string.Format( "{0}", i );
				
				Serialize( go, jsonUserCharacters[ i.ToString() ] );
			}

			createObject = partitionGameObject.Value;
			// One partition is made per league except the last; partition i is found by name when
			// league i is laid out.
			for ( int i = 0; i < leagueCount - 1; i++ )
			{
				var go = DMScene.InstantiateOnScene ( createObject, pos, Quaternion.Euler ( angle ) ).transform;
				go.parent = parent;
				go.localPosition = pos;
				go.localScale = createObject.transform.localScale;
				go.name = string.Format( "partition{0}",i );
			}
		}
		
		void ObjectPoisition()
		{
			Vector3 leagueInfoPosition = Vector3.zero;
			Vector3 objectPosition = Vector3.zero;
			Vector3 partitionPosition = Vector3.zero;

			Vector3 addLeagueInfoPosition = new Vector3( 148f, 0f, 0f );
			Vector3 addObjectPosition = new Vector3( 0f, -180f, 0f );
			Vector3 singlePartitionPosition = new Vector3( 0f, -310f, 0f );
			Vector3 addPartitionPosition = new Vector3( 0f, -490f, 0f );
			Vector3 partitionLeagueInfoAddVector = new Vector3( 0f, 740f, 0f );
			Vector3 besideLeagueInfoPosition = Vector3.zero;
			Vector3 besidePartitionPosition = Vector3.zero;
			Vector3 addVector = Vector3.zero;


			// Start positions come from the templates' own local positions, and all the fixed
			// offsets below are added to them.
			leagueInfoPosition = leagueGameObject.Value.transform.localPosition;
			partitionPosition = partitionGameObject.Value.transform.localPosition;
			objectPosition = cardGameObject.Value.transform.localPosition;


			int objectCount = 0;
			Vector3 rowObjectAdd = Vector3.zero;
			for ( int i = 0; i < leagueCount; i++ )
			{
				string leagueInfoName = string.Format( "leagueInfo{0}", i );
				var leagueinfo = scrollGameObject.Value.transform.Find( leagueInfoName );

				string partitionName = string.Format( "partition{0}", i );
				var partition = scrollGameObject.Value.transform.Find( partitionName );

				if ( leagueinfo )
				{
					int columns = cardLineX.Value;
					int leagueCardCounts = leagueList[ i ].Count;
					// Number of card rows, rounded up: with 4 columns, 5 cards give (5-1)/4+1 = 2
					// and 4 cards give 1. With 0 cards, (0-1)/4 truncates to 0, so an empty league
					// still reserves one row.
					objectCount = ( leagueCardCounts - 1 ) / columns + 1;

					leagueinfo.localPosition = leagueInfoPosition;
					rowObjectAdd = Vector3.zero;

					if ( objectCount > 0 ) rowObjectAdd = addObjectPosition * objectCount;

					// The next header moves down by a fixed -310 plus -180 per card row; for
					// example, 2 rows move it by -670.
					leagueInfoPosition = leagueInfoPosition + singlePartitionPosition + rowObjectAdd;

					Vector3 partitionSetPosition = Vector3.zero;

					if ( partition )
					{
						// Partition i's y is the next header's y plus 740, added onto the
						// partition template's position.
						partitionSetPosition = new Vector3( 0f, leagueInfoPosition.y + partitionLeagueInfoAddVector.y, 0f );
						partition.localPosition = partitionPosition + partitionSetPosition;
					}

					float objectXPosition = objectPosition.x;
					float objectYPosition = objectPosition.y;

					for ( int j = 0; j < leagueCardCounts; j++ )
					{
						string objName = leagueList[ i ][ j ];
						var obj = scrollGameObject.Value.transform.Find( objName );

						// Cards run left to right 148 apart. When j is a nonzero multiple of
						// columns, x resets and y drops 180 per row from this league's first-card
						// y; for example, with 4 columns, j=4 lands at the first x, 180 lower.
						int remainder = j % columns;
						if ( remainder == 0 && j >= columns )
						{
							remainder = j / columns;
							objectPosition.x = objectXPosition;
							objectPosition.y = objectYPosition;
							objectPosition = objectPosition + addObjectPosition * remainder;
						}
						obj.localPosition = objectPosition;
						
						objectPosition = objectPosition + addLeagueInfoPosition;
					}
					
					// After the grid, x returns to the first column and y, still at the last row
					// reached, drops a further 490 for the next league's cards.
					objectPosition.x = objectXPosition;
					objectPosition = objectPosition + addPartitionPosition;
				}
			}
		}
		
		/// <summary>
		/// Walks the clone's hierarchy alongside the JSON: a child is filled only when the JSON
		/// object has a key equal to the child's name, and leaf transforms get the node's string
		/// value through NguiSerialize. A non-object node for a transform with children is ignored.
		/// </summary>
		void Serialize(Transform tm, DMSimpleJSON.JSONNode json)
		{
			if(json == null) {
				return;
			}
			if(tm.childCount > 0) {
				var jsObj = json.AsObject;
				if(jsObj == null) {
					return;
				}
				foreach( Transform child in tm) {
					if(jsObj.ContainsKey(child.name)) {
						Serialize(child, jsObj[child.name]);
					}
				}
			} else {
				NguiSerialize.SerialzeWiget(tm.gameObject, json.Value);
			}
		}
		#endregion
	}
}
