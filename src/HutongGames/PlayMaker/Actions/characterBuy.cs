/*
 * Buys a fellow from the shop. The fellow is either the chosen slot's fellow, named by its
 * fellowIcon sprite, or a random pick weighted by grade. The price from the fellow table is
 * replaced by the random-button cash price for random buys and set to 0 for free draws. A fellow
 * the player does not own is added when a slot is open and payment succeeds. An owned fellow gains
 * one upgrade level if it is below maxUpgrade and payment succeeds. On success the prefab is
 * loaded; in every case the shop prices are refreshed and the file is saved.
 */
using HutongGames.PlayMaker;
using UnityEngine;

using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class characterBuy : FsmStateAction
  {
    /// <summary>
    /// The shop slot object; for a direct buy, its fellowIcon, completeIcon and buyBtn children are
    /// used.
    /// </summary>
    [RequiredField]
    public FsmGameObject jsSelectObj;
    [RequiredField]
    public FsmString jsUserFellowInfo;
    [RequiredField]
    public FsmString jsFellowTable;
    /// <summary>
    /// When true, the fellow is drawn at random, the random-button price and slot check apply, and
    /// the slot's icon is not read.
    /// </summary>
    [RequiredField]
    public FsmBool jsRandom;
    /// <summary>
    /// A free random draw: the price becomes 0, the history counter may advance, and the shop is
    /// reinitialised on success.
    /// </summary>
    [RequiredField]
    public FsmBool jsFreeRandom;
       
    public override void Reset()
    {
      jsUserFellowInfo = "/DB/tables/user/fellowInfo";
      jsFellowTable = "/DB/baseStateFellowList/arrayFellow";
    }
       
    public override void OnEnter()
    {

      DMSimpleJSON.JSONNode useFellowInfoNode = JsonPlaymaker.GetJsonFromKey(jsUserFellowInfo.Value,Fsm);
      DMSimpleJSON.JSONNode tableFellowNode = JsonPlaymaker.GetJsonFromKey(jsFellowTable.Value,Fsm);

      string prefabName = string.Empty;
      if(jsRandom.Value)
      {
        bool sGrade = false;
        // A free draw uses the top-grade list whenever the stored freeFellowShopRandom count is
        // exactly 2.
        if(jsFreeRandom.Value && CDTables.rootJson["tables"]["user"]["history"]["freeFellowShopRandom"].AsInt == 2)
        {
          sGrade = true;
        }
        prefabName = getRandomCharacter(sGrade);
      }
      else
      {
        //fellowIcon칸의 스프라이트 이름이 펠로우 프리팹이름이다.
        Transform iconTr = jsSelectObj.Value.transform.FindChild("fellowIcon");
        UISprite fi = iconTr.GetComponent<UISprite>();
        prefabName = fi.spriteName;

      }

      // An empty name ends the action before any charge or save; this happens, for example, when
      // the random draw found no candidate.
      if(prefabName == string.Empty)
      {
        Finish();
        return;
      }

      DMSimpleJSON.JSONNode fellowNode = tableFellowNode[prefabName];
      DMSimpleJSON.JSONClass param = new DMSimpleJSON.JSONClass();
      int useCashPrice = 0;
      globalGameData.payType type = (globalGameData.payType) fellowNode["buyType"].AsInt;
      useCashPrice = fellowNode["buyValue"].AsInt;

      int grade = fellowNode["grade"].AsInt;
      // During event step 2 with eventStep1Day 0, grade 4 fellows cost half by integer division,
      // so 15 becomes 7; random buys replace this price below.
      if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 
        && eventMgr.instance.eventStep1Day == 0
        && grade == 4)
      {
        useCashPrice = useCashPrice/2;
      }
    
      if(jsRandom.Value)
      {
          // A random buy needs a free slot even when the drawn fellow is already owned, because
          // this check runs before the ownership search.
          if(useFellowInfoNode["openSlot"].AsInt <= useFellowInfoNode["fellowList"].AsArray.Count)
          {          
            string systemMessage = stringMgr.instance.getJsonToStringData("fellowBuyFail");
            gameMgr.instance.systemMessage(systemMessage, 1f);
            Finish();
            return;
          }
          string jsFellowShopRandomBtnCashbPath="/DB/playData/buyCash/fellowShopRandomBtnCash";
          // Substring(4) strips the leading /DB/ so the path suits CDTables.GetData; the same step
          // is used in the paths below.
          DMSimpleJSON.JSONNode jsFellowShopRandomBtnCashNode = CDTables.instance.GetData(jsFellowShopRandomBtnCashbPath.Substring(4));          
          type = globalGameData.payType.cash;
          useCashPrice = jsFellowShopRandomBtnCashNode.AsInt;
      }

      if(jsFreeRandom.Value)
      {
          DMSimpleJSON.JSONNode useHistoryNode = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/history",Fsm);
          DMSimpleJSON.JSONNode useFreeItemNode = JsonPlaymaker.GetJsonFromKey("/DB/playData/freeItem",Fsm);

          int freeFellowShopRandomVal = useFreeItemNode["freeFellowShopRandom"].AsInt;           
          int freeFellowShopRandomTri = useHistoryNode["freeFellowShopRandom"].AsInt;

          // The history counter advances only while it stays within the allowed freeItem count, so
          // with 3 allowed it stops at 3; the price is set to 0 whatever the count.
          freeFellowShopRandomTri++; 
          if(freeFellowShopRandomVal >= freeFellowShopRandomTri )
          {
            useHistoryNode["freeFellowShopRandom"].AsInt = freeFellowShopRandomTri;
          }

          useCashPrice = 0;
      }

      //펠로우 가격 비교하고 배열에 저장하고 play할 펠로우 만들기.
      int makeTypeNum = -1;
      int savedLevel = 0;
      
      int maxUpg = tableFellowNode[prefabName]["maxUpgrade"].AsInt;
      bool payApply = false;
      bool isNew = true;
      int savedNum = 0;
      // A linear search for an owned entry with the same prefab; when isNew becomes false,
      // savedNum holds that entry's index.
      for(int i = 0; i < useFellowInfoNode["fellowList"].AsArray.Count;i++)
      { 
        if( useFellowInfoNode["fellowList"].AsArray[i]["prefab"].Value.Equals(prefabName) )
        {
          isNew = false;
          savedNum = i;
          break;
        }
      }

      if(isNew)
      {
          if(useFellowInfoNode["openSlot"].AsInt > useFellowInfoNode["fellowList"].AsArray.Count)
          {
            
            if(gameMgr.instance.payment(type,useCashPrice,string.Empty)
              && prefabName != string.Empty && prefabName.Length > 3)
            {
              // A new fellow starts with level, upgradeValue and combat at 0 and takes the table
              // grade; all values are stored as strings.
              param["prefab"] = prefabName;
              param["level"] = 0.ToString();
              param["upgradeValue"] = 0.ToString();
              param["grade"] = grade.ToString();
              param["combat"] = 0.ToString();


              useFellowInfoNode["fellowList"].AsArray.Add(param); //추가 되었음.            
              


              payApply = true;
              makeTypeNum = 0;


              // The new fellow is also appended to fellowBook, and the fellowBuyCount history
              // counter goes up by one.
              string jsUserFellowBookPath="/DB/tables/user/fellowBook";
              DMSimpleJSON.JSONNode jsUserFellowBookNode = CDTables.instance.GetData(jsUserFellowBookPath.Substring(4));
              DMSimpleJSON.JSONArray subUserFellowBookarray = jsUserFellowBookNode.AsArray;
              subUserFellowBookarray.Add(prefabName);

              int bookCount = CDTables.rootJson["tables"]["user"]["history"]["fellowBuyCount"].AsInt;
              bookCount ++;
              CDTables.rootJson["tables"]["user"]["history"]["fellowBuyCount"].AsInt = bookCount;

            }
          }
          else
          {
            string systemMessage = stringMgr.instance.getJsonToStringData("fellowBuyFail");
            gameMgr.instance.systemMessage(systemMessage, 1f);
            
          }
      }
      else
      {
        // The cap is checked before payment, so a maxed fellow is not charged; otherwise
        // upgradeValue rises by one, for example from 2 to 3 when maxUpgrade is 5.
        if(useFellowInfoNode["fellowList"].AsArray[savedNum]["upgradeValue"].AsInt < maxUpg && gameMgr.instance.payment(type,useCashPrice,string.Empty))
        {
          savedLevel = useFellowInfoNode["fellowList"].AsArray[savedNum]["upgradeValue"].AsInt;        
          if(maxUpg > savedLevel)
          {
            savedLevel += 1;
          }
          useFellowInfoNode["fellowList"].AsArray[savedNum]["upgradeValue"] = savedLevel.ToString();   
          payApply = true;
          makeTypeNum = 1;

          int bookCount = CDTables.rootJson["tables"]["user"]["history"]["fellowBuyCount"].AsInt;
          bookCount ++;
          CDTables.rootJson["tables"]["user"]["history"]["fellowBuyCount"].AsInt = bookCount;




          // grade is taken from the owned entry, replacing the table grade passed to
          // loadFellowPrefab.
          grade = useFellowInfoNode["fellowList"].AsArray[savedNum]["grade"].AsInt;
          
        }        
      }
      
      


      if(payApply)
      {
        
      
         // The display name is the fellow table's charName looked up in language/arrayTranslation
         // for the current language.
         string language = CDTables.rootJson["language"]["arrayTranslation"][tableFellowNode[prefabName]["charName"].Value][globalGameData.getLanguage()].Value;
         // makeTypeNum is 0 for a new fellow and 1 for an upgrade; savedLevel stays 0 for a new
         // fellow.
         gameMgr.instance.loadFellowPrefab(prefabName,makeTypeNum,savedLevel,grade,language,0);
        

        //상점버튼에서 구입했을 때, 구입여부를 true로 바꿔주고, 완료이미지를 활성화시켜준다.
        if(!jsRandom.Value)
        {
          // Direct buys only: the slot's buy button is swapped for the complete icon, and every
          // matching fellowShopList entry is flagged as bought.
          Transform transCompleteIcon =  jsSelectObj.Value.transform.FindChild("completeIcon");
          Transform transBuyBtn =  jsSelectObj.Value.transform.FindChild("buyBtn");
          transCompleteIcon.gameObject.SetActive(true);
          transBuyBtn.gameObject.SetActive(false);
          
          DMSimpleJSON.JSONArray useFellowArray = useFellowInfoNode["fellowShopList"].AsArray;
          for( int i = 0; i < useFellowArray.Count; i++ )
          {
            if(useFellowArray[i]["prefab"].Value.Equals(prefabName))
            {
              useFellowArray[i]["buy"].AsBool = true;
            }
          }

        }
        
        if(jsFreeRandom.Value)
        {
          // A successful free draw reinitialises the fellow shop.
          gameMgr.instance.fellowShopInitStart();
        }
      }

      // These calls run whether or not the buy succeeded, so a failed payment still refreshes the
      // shop prices and saves the file.
      gameMgr.instance.fellowShopPayUpdate();
      fileMgr.instance.fileSave();
      
      Finish();
    }

    /// <summary>
    /// Picks a random shop fellow by grade. Owned fellows whose upgradeValue has reached the cap
    /// are excluded. The remaining table fellows with shop above 0 go into lists: g0 holds grade 4,
    /// g1 grade 3, g2 grade 2 and g3 grade 1. The rates are percents read from
    /// fellowShopRandomBtnGradeRate in reverse order, and a roll from 0 to 9999 is compared with
    /// their running sums times 100.
    /// </summary>
    private string getRandomCharacter(bool sGrade = false)
    {
      List<string> g0FellowList = new List<string>();
      List<string> g1FellowList = new List<string>();
      List<string> g2FellowList = new List<string>();
      List<string> g3FellowList = new List<string>();
      List<string> maxFellowList = new List<string>();
     
      string jsFellowTablePath="/DB/baseStateFellowList/arrayFellow";
      DMSimpleJSON.JSONNode jsFellowTableNode = CDTables.instance.GetData(jsFellowTablePath.Substring(4));
      DMSimpleJSON.JSONClass tableFellowClass = jsFellowTableNode as DMSimpleJSON.JSONClass;

      string jsFellowShopRandomBtnGradeRatePath="/DB/playData/fellowShopRandomBtnGradeRate";
      DMSimpleJSON.JSONNode jsFellowShopRandomBtnGradeRateNode = CDTables.instance.GetData(jsFellowShopRandomBtnGradeRatePath.Substring(4));
      DMSimpleJSON.JSONArray jsFellowShopRandomBtnGradeRateNodesArray =jsFellowShopRandomBtnGradeRateNode.AsArray;

      string jsUserFellowInfoFellowList="/DB/tables/user/fellowInfo/fellowList";
      DMSimpleJSON.JSONNode jsUserFellowInfoFellowListNode = CDTables.instance.GetData(jsUserFellowInfoFellowList.Substring(4));    
      DMSimpleJSON.JSONArray jsUserFellowInfoFellowListNodesArray = jsUserFellowInfoFellowListNode.AsArray;


      // Only the first table entry's maxUpgrade serves as the cap for every owned fellow.
      int maxUpgrade = tableFellowClass[0]["maxUpgrade"].AsInt;
      for(int i = 0; i < jsUserFellowInfoFellowListNodesArray.Count;i++)
      {        
        if(maxUpgrade <= jsUserFellowInfoFellowListNodesArray[i]["upgradeValue"].AsInt )
        {
          DMSimpleJSON.JSONClass userFellow = jsUserFellowInfoFellowListNodesArray[i] as DMSimpleJSON.JSONClass;
          if(userFellow.ContainsKey("prefab") == false)
            continue;
        

          maxFellowList.Add(userFellow["prefab"].Value);
        }
      }


     

      
      int grade = 0;
      string key = string.Empty;

      
      for(int i = 0; i < tableFellowClass.Count; i++)
      {
        grade = tableFellowClass[i]["grade"].AsInt;
        key = tableFellowClass.GetKey(i);
        
        //최고까지 다 키운거가 아닌것중에, 상점에 판매중인 애들만 추가한다.
        if(maxFellowList.Contains(key))
        {
          continue;
        }

        if(tableFellowClass[i]["shop"].AsInt > 0)
        {
          switch(grade)
          {
            case 1:
              g3FellowList.Add(key);
            break;
            case 2:
              g2FellowList.Add(key);
            break;
            case 3:
              g1FellowList.Add(key);
            break;
            case 4:
              g0FellowList.Add(key);
            break;
          }
        }
        

        
      }
     
      // With rates 5, 15, 30 and 50 for g0 to g3, a roll of 1200 fails the 500 check but passes
      // the 2000 check, so a grade 3 fellow is picked.
      int randomNum = Random.Range(0,10000);
      int randomSet;
      string grdStr = string.Empty;
      bool grdSet = false;

      //sGrade - 초보자 지원금 

      float g0Rate = jsFellowShopRandomBtnGradeRateNodesArray[3].AsFloat;
      float g1Rate = jsFellowShopRandomBtnGradeRateNodesArray[2].AsFloat;
      float g2Rate = jsFellowShopRandomBtnGradeRateNodesArray[1].AsFloat;
      float g3Rate = jsFellowShopRandomBtnGradeRateNodesArray[0].AsFloat;

      if(sGrade)
      {
        // sGrade raises the g0 threshold to 100000, above any roll, so grade 4 is chosen whenever
        // that list is not empty.
        g0Rate = 1000f;
      }

      if( randomNum < g0Rate*100 )
      {

        randomSet = Random.Range(0,g0FellowList.Count);
        // An empty grade list rerolls and falls through to the next grade's check; if no check
        // picks a fellow, for instance because the rates sum to less than 100, an empty string is
        // returned.
        if( g0FellowList.Count == 0 )
        {
          randomNum = Random.Range(0,10000);
        }
        else
        {
          grdStr = g0FellowList[randomSet];
          grdSet = true;
        }
        
      }

      

      if(!grdSet) if( randomNum < (g0Rate + g1Rate) *100 )
      {
        randomSet = Random.Range(0,g1FellowList.Count);
        if( g1FellowList.Count == 0 )
        {
          randomNum = Random.Range(0,10000);
        }
        else
        {
          grdStr = g1FellowList[randomSet];
          grdSet = true;
        }
      }

      if(!grdSet) if( randomNum < (g0Rate + g1Rate + g2Rate) *100 )
      {
        randomSet = Random.Range(0,g2FellowList.Count);
        if( g2FellowList.Count == 0 )
        {
          randomNum = Random.Range(0,10000);
        }
        else
        {
          grdStr = g2FellowList[randomSet];
          grdSet = true;
        }
      }


      if(!grdSet) if( randomNum < (g0Rate + g1Rate + g2Rate + g3Rate) *100 )
      {
        randomSet = Random.Range(0,g3FellowList.Count);
        if( g3FellowList.Count == 0 )
        {
          randomNum = Random.Range(0,10000);
        }
        else
        {
          grdStr = g3FellowList[randomSet];
          grdSet = true;
        }
      }
      
     

      return grdStr;
    }
    
  }
}
