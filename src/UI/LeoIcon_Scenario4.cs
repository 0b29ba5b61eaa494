/*
 * Scenario-specific icon that swaps the action badges and popup texts for follower variants. It
 * shifts the icon aside while the character stays at a city recorded in WorldManager_Scenario4's
 * follower list. In action modes 5 and 6 it shows help or against markers and posts a region news
 * item when a marker turns on. WorldManager.Instance must be a WorldManager_Scenario4.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Localization;
using Assets.Script.Utilities;
using Assets.Script.Data;

namespace Assets.Script.UI
{
    public class LeoIcon_Scenario4 : LeoIcon
    {
        /// <summary>
        /// Exactly one is shown for action modes 1 to 4 while the character stays; HelpObj and
        /// AgainstObj belong to modes 5 and 6.
        /// </summary>
        public GameObject CarbonFollower;
        public GameObject CCSFollower;
        public GameObject SpecialFollower;
        public GameObject AwarenessFollower;
        public GameObject HelpObj;
        public GameObject AgainstObj;

        //照CharacterLeo做更動
        //override RealizeBackImage
        protected override void _RealizeBackImage()
        {
            // Direct cast, so any other world manager type throws here.
            WorldManager_Scenario4 worldMgr = (WorldManager_Scenario4)WorldManager.Instance;
            // Offset to (66, 36) while staying at a city in the follower record list, centred
            // otherwise.
            if (worldMgr.PM_LeoFollower_RecordList.Contains(LeoObj.StaySourceId) && !LeoObj.IsTraveling)
            {
                iconContainer.transform.localPosition = new Vector3(66, 36, 0);
            }
            else
            {
                iconContainer.transform.localPosition = new Vector3(0, 0, 0);
            }

            if (LeoObj.ActiveState == 2)
            {
                if (!LeoActive.activeSelf)
                {
                    LeoActive.SetActive(true);
                    LeoPrepare.GetComponent<Animator>().SetTrigger("Hide");
                }
                else if (LeoPrepare.GetComponent<CanvasGroup>().alpha == 0)
                {
                    LeoPrepare.SetActive(false);
                }

                // Follower badges are cleared each update but HelpObj and AgainstObj are not.
                // Their activeSelf therefore still reflects the last update, and news fires only
                // on the update each marker turns on.
                if (!LeoObj.IsTraveling)
                {
                    CarbonFollower.SetActive(false);
                    AwarenessFollower.SetActive(false);
                    CCSFollower.SetActive(false);
                    SpecialFollower.SetActive(false);
                    // Turned on before the switch; modes 5 and 6 turn it off again in the same
                    // call.
                    if (!WheelObj.activeSelf)
                    {
                        WheelObj.SetActive(true);
                    }

                    switch (WorldManager.Instance.PM_LeoActionMode)
                    {
                        case 1:
                            CarbonFollower.SetActive(true);
                            HelpObj.SetActive(false);
                            AgainstObj.SetActive(false);
                            break;
                        case 2:
                            AwarenessFollower.SetActive(true);
                            HelpObj.SetActive(false);
                            AgainstObj.SetActive(false);
                            break;
                        case 3:
                            CCSFollower.SetActive(true);
                            HelpObj.SetActive(false);
                            AgainstObj.SetActive(false);
                            break;
                        case 4:
                            SpecialFollower.SetActive(true);
                            HelpObj.SetActive(false);
                            AgainstObj.SetActive(false);
                            break;
                        case 5:
                            WheelObj.SetActive(false);
                            if (!HelpObj.activeSelf)
                            {
                                // Switching from mode 5 to 6 and back hides HelpObj in between, so
                                // returning to mode 5 posts another item.
                                AddLeoDoFollowerToTopNews(true);
                                HelpObj.SetActive(true);
                            }
                            AgainstObj.SetActive(false);
                            break;
                        case 6:
                            WheelObj.SetActive(false);
                            if (!AgainstObj.activeSelf)
                            {
                                AddLeoDoFollowerToTopNews(false);
                                AgainstObj.SetActive(true);
                            }
                            HelpObj.SetActive(false);
                            break;
                    }

                    //設定輪子速度
                    float speed = 1f;

                    // Speed is fixed at 1 here and only scaled by timeFactor, unlike the base
                    // class, which uses Influence.
                    foreach (AnimationState state in WheelAnim)
                    {
                        state.speed = speed * TimeManager.Instance.timeFactor;
                    }

                    leoLeaveProgress.fillAmount = 1 - (float)WorldManager.Instance.PM_LeoCurrentActionInterval / (float)WorldManager.Instance.PM_LeoCurrentActionInterval_Max;
                }
                else
                {
                    // Traveling hides both markers, so a later stay in mode 5 or 6 posts news
                    // again.
                    leoLeaveProgress.fillAmount = 0;
                    WheelObj.SetActive(false);
                    AgainstObj.SetActive(false);
                    HelpObj.SetActive(false);
                }

                if (LeoObj.currentState == LeoState.DISABLE)
                {
                    leoForbit.SetActive(true);
                }
                else
                {
                    leoForbit.SetActive(false);
                }

            }
            else if (LeoObj.ActiveState == 1)
            {
                leoPrepareProgress.fillAmount = 1f - (float)WorldManager.Instance.PM_LeoCurrentDisappearWait / (float)WorldManager.Instance.PM_LeoCurrentDisappearWait_Max;
                LeoActive.SetActive(false);
                if (!LeoPrepare.activeSelf)
                {
                    LeoPrepare.SetActive(true);
                    LeoPrepare.GetComponent<Animator>().SetTrigger("Play");
                }
                else if (LeoPrepare.GetComponent<CanvasGroup>().alpha == 0)
                {
                    LeoPrepare.GetComponent<Animator>().SetTrigger("Play");
                }
            }
            else
            {
                LeoActive.SetActive(false);
                LeoPrepare.SetActive(false);
            }
        }



        /// <summary>
        /// Scans every region for the one holding the stay city; the last match wins, and
        /// sourceRegionId stays 0 if none holds it. good selects HELP_FOLLOWER, otherwise
        /// BLOCK_FOLLOWER; both use news type A, name after the text, region area and the current
        /// game time.
        /// </summary>
        private void AddLeoDoFollowerToTopNews(bool good)
        {
            int sourceRegionId = 0;
            foreach (Region region in WorldManager.Instance.GetRegionDictionary().Values)
            {
                if (region.sourceNodeDictionary.ContainsKey(LeoObj.StaySourceId))
                {
                    sourceRegionId = region.regionId;
                }
            }
            //the format of locId is LOC_City_{X}
            string locId = "LOC_City_" + LeoObj.StaySourceId.ToString();

            List<string> names = new List<string>();
            names.Add(locId);
            if (good)
            {
                WorldManager.Instance.AddToTopNewsList(sourceRegionId, names, ENewsType.A, ENamePosition.BEHIND, ELocType.HELP_FOLLOWER, ENewsArea.REGION, TimeManager.Instance.GameTime);
            }
            else
            {
                WorldManager.Instance.AddToTopNewsList(sourceRegionId, names, ENewsType.A, ENamePosition.BEHIND, ELocType.BLOCK_FOLLOWER, ENewsArea.REGION, TimeManager.Instance.GameTime);
            }
        }


        /// <summary>
        /// Same flow as the base, but with six follower texts and the bar always hidden; fillAmount
        /// is still written. Modes outside 1 to 6 keep the previous text.
        /// </summary>
        protected override void _UpdatePopupPanel()
        {
            if (LeoObj.ActiveState == 2)
            {
                panelBarProgress.fillAmount = LeoObj.Influence;
                switch (WorldManager.Instance.PM_LeoActionMode)
                {
                    case 1:
                        panelBarObj.SetActive(false);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_ActionMode_RecruitFollower_Carbon"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                    case 2:
                        panelBarObj.SetActive(false);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_ActionMode_RecruitFollower_Awareness"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                    case 3:
                        panelBarObj.SetActive(false);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_ActionMode_RecruitFollower_CCS"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                    case 4:
                        panelBarObj.SetActive(false);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_ActionMode_RecruitFollower_Special"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                    case 5:
                        panelBarObj.SetActive(false);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_ActionMode_HelpFollower"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                    case 6:
                        panelBarObj.SetActive(false);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_ActionMode_BlockFollower"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                }
            }
            else
            {

                panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_UI_LeoPanel_Prepare"), WorldManager.Instance.PM_LeoCurrentDisappearWait.ToString());
                panelBarObj.SetActive(false);
            }
        }
    }
}
