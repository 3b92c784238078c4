/*
 * Moves a tutorial page forward or back on each button press; nextBtn picks the direction. The
 * page number is read from the FSM variable page and written back to it, so each press continues
 * from the last. The page then decides which of three help panels is visible, which background
 * sprite is shown and which localized text fills the comment label.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class tutorialBtn : FsmStateAction
    {
        public FsmGameObject bgObject;
        public FsmGameObject textObject;
        public FsmGameObject helpPanel1Object;
        public FsmGameObject helpPanel2Object;
        public FsmGameObject helpPanel3Object;
        public FsmBool nextBtn;
        public FsmInt page;
        public FsmEvent exitEvent;
        /// <summary>
        /// Working copy of page.Value for this entry; pageMax 7 is the last page.
        /// </summary>
        private int currentPage;
        private int pageMax = 7;

        public tutorialBtn()
        { }

        public override void OnEnter()
        {
            UISprite sprite = bgObject.Value.GetComponent<UISprite>();
            UILabel commentLabel = textObject.Value.GetComponent<UILabel>();
 
            currentPage = page.Value;

            if (nextBtn.Value)
            {
                currentPage++;

                // Going past the last page sends exitEvent but still clamps to 7 and redraws that
                // page, since the method carries on to Finish.
                if (currentPage > pageMax)
                {
                    Fsm.Event(exitEvent);
                    currentPage = pageMax;
                }
            }
            else
            {
                currentPage--;

                // Going back from page 0 stays on page 0.
                if (currentPage < 0)
                {
                    currentPage = 0;
                }
            }

            // Pages 0 to 5 share the first help panel; pages 6 and 7 each have their own panel.
            if (currentPage <= 5)
            {
                helpPanel1Object.Value.SetActive(true);
                helpPanel2Object.Value.SetActive(false);
                helpPanel3Object.Value.SetActive(false);
            }
            else if (currentPage == 6)
            {
                helpPanel1Object.Value.SetActive(false);
                helpPanel2Object.Value.SetActive(true);
                helpPanel3Object.Value.SetActive(false);

                // Children panel0 to panel6 must each hold a "text" child with a UILabel; keys
                // tutorialHelp01 to tutorialHelp07 fill them in order.
                UILabel helpPanel2Label0 = helpPanel2Object.Value.transform.FindChild("panel0/text").GetComponent<UILabel>();
                UILabel helpPanel2Label1 = helpPanel2Object.Value.transform.FindChild("panel1/text").GetComponent<UILabel>();
                UILabel helpPanel2Label2 = helpPanel2Object.Value.transform.FindChild("panel2/text").GetComponent<UILabel>();
                UILabel helpPanel2Label3 = helpPanel2Object.Value.transform.FindChild("panel3/text").GetComponent<UILabel>();
                UILabel helpPanel2Label4 = helpPanel2Object.Value.transform.FindChild("panel4/text").GetComponent<UILabel>();
                UILabel helpPanel2Label5 = helpPanel2Object.Value.transform.FindChild("panel5/text").GetComponent<UILabel>();
                UILabel helpPanel2Label6 = helpPanel2Object.Value.transform.FindChild("panel6/text").GetComponent<UILabel>();

                helpPanel2Label0.text = stringMgr.instance.getJsonToStringData("tutorialHelp01");
                helpPanel2Label1.text = stringMgr.instance.getJsonToStringData("tutorialHelp02");
                helpPanel2Label2.text = stringMgr.instance.getJsonToStringData("tutorialHelp03");
                helpPanel2Label3.text = stringMgr.instance.getJsonToStringData("tutorialHelp04");
                helpPanel2Label4.text = stringMgr.instance.getJsonToStringData("tutorialHelp05");
                helpPanel2Label5.text = stringMgr.instance.getJsonToStringData("tutorialHelp06");
                helpPanel2Label6.text = stringMgr.instance.getJsonToStringData("tutorialHelp07");
            }
            else if (currentPage == 7)
            {
                helpPanel1Object.Value.SetActive(false);
                helpPanel2Object.Value.SetActive(false);
                helpPanel3Object.Value.SetActive(true);

                // Uses the same layout as the second panel, filled with keys tutorialHelp11 to
                // tutorialHelp17.
                UILabel helpPanel3Label0 = helpPanel3Object.Value.transform.FindChild("panel0/text").GetComponent<UILabel>();
                UILabel helpPanel3Label1 = helpPanel3Object.Value.transform.FindChild("panel1/text").GetComponent<UILabel>();
                UILabel helpPanel3Label2 = helpPanel3Object.Value.transform.FindChild("panel2/text").GetComponent<UILabel>();
                UILabel helpPanel3Label3 = helpPanel3Object.Value.transform.FindChild("panel3/text").GetComponent<UILabel>();
                UILabel helpPanel3Label4 = helpPanel3Object.Value.transform.FindChild("panel4/text").GetComponent<UILabel>();
                UILabel helpPanel3Label5 = helpPanel3Object.Value.transform.FindChild("panel5/text").GetComponent<UILabel>();
                UILabel helpPanel3Label6 = helpPanel3Object.Value.transform.FindChild("panel6/text").GetComponent<UILabel>();

                helpPanel3Label0.text = stringMgr.instance.getJsonToStringData("tutorialHelp11");
                helpPanel3Label1.text = stringMgr.instance.getJsonToStringData("tutorialHelp12");
                helpPanel3Label2.text = stringMgr.instance.getJsonToStringData("tutorialHelp13");
                helpPanel3Label3.text = stringMgr.instance.getJsonToStringData("tutorialHelp14");
                helpPanel3Label4.text = stringMgr.instance.getJsonToStringData("tutorialHelp15");
                helpPanel3Label5.text = stringMgr.instance.getJsonToStringData("tutorialHelp16");
                helpPanel3Label6.text = stringMgr.instance.getJsonToStringData("tutorialHelp17");
            }
            // The sprite name and text key are built from the page number, so page 3 uses sprite
            // "37_tutorial_03" and key "tutorialHelp3".
            string imgStr = string.Format("37_tutorial_0{0}", currentPage);
            sprite.spriteName = imgStr;

            string labelStr = string.Format("tutorialHelp{0}", currentPage);
            commentLabel.text = stringMgr.instance.getJsonToStringData(labelStr);

            // Written back so the next press starts from this page.
            page.Value = currentPage;
          
            Finish();
        }
    }
}
