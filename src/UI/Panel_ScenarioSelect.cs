/*
 * Drives the scenario selection screen. On show, each scenario button is laid out as unlocked,
 * locked (with a cloned lock badge showing its red planet cost), completed or not yet open. If the
 * red planet count rose since the last passed scenario, an effect flies from that scenario's
 * button to the counter. A locked scenario opens a popup that either spends red planets through
 * DoUnLock or sends the player to the red planet shop. m_eScenarioToBeUnLocked is set by
 * OnClickUnLockBtn and read later by DoUnLock and PlayUnLockEffect, and ClickAvoid is switched on
 * to block input while popups, message boxes and effects run.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin;
using Assets.Script.UI;
using DataTrack;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Button position i is cast straight to EScenarioType and used as the index into both scenario
    /// configs, so scenarioButtonList must follow the enum order; OnClickScenario treats index 0 as
    /// the tutorial.
    /// </summary>
    public class Panel_ScenarioSelect : UIPanelBase
    {
        /// <summary>
        /// Each button is looked up by child name: scenario_image, img_complete, Image_bg,
        /// Text_Description, Text_title, ComeSoon and, after the first show, LockSample with
        /// ico_star/need_count and Btn_UnlockNow.
        /// </summary>
        public List<Button> scenarioButtonList;
        /// <summary>
        /// Switched active to swallow clicks while a popup, message box or effect is in progress,
        /// and switched off again when that ends or is cancelled.
        /// </summary>
        public GameObject ClickAvoid;

        public GameObject BtnDebugAddRP;
        /// <summary>
        /// Template lock badge; OnShowPanel clones it once under every button, and
        /// RefreshRPNumberColor and PlayUnLockEffect expect that clone to exist.
        /// </summary>
        public GameObject LockSample;
        public Text RPNumber;
        public Button BtnRPShop;
        public RectTransform RPGetEffect;
        public RectTransform RPGetEffectTarget;
        /// <summary>
        /// Distance the reward effect moves per second, multiplied by Time.deltaTime each frame in
        /// PlayGetRPEffect.
        /// </summary>
        public float RPGetEffectSpeed;
        public GameObject UnLockPopup;
        public Button UnLockPopupCancelBtn;
        public Button UnLockPopupShopBtn;
        public Button UnLockPopupConsumeBtn;
        public Text UnLockPopupDesc;

        /// <summary>
        /// Scenario whose unlock popup was opened last; DoUnLock and PlayUnLockEffect act on
        /// whatever this holds when they run.
        /// </summary>
        private EScenarioType m_eScenarioToBeUnLocked;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.PopUp_Scenario_Select;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        void Update()
        {
        }

        public override void OnShowPanel()
        {
            RPGetEffect.gameObject.SetActive(false);
            ClickAvoid.SetActive(false);

            // Read before TranslatePrevStar so a rise can be detected: for example 3 before and 5
            // after starts the effect, and the counter keeps showing 3 until the effect lands.
            int nPrevRPNumber = ScenarioManager.Instance.CurrentRedPlanetsNum;
            RPNumber.text = nPrevRPNumber.ToString();
            int nLastPassedScenario = 0;
            if (ScenarioManager.Instance.PrevPassedScenario.Count > 0)
            {
                // The first key of PrevPassedScenario is taken as the button index the reward
                // effect starts from.
                nLastPassedScenario = (int)ScenarioManager.Instance.PrevPassedScenario.Keys.ToList()[0];
                ScenarioManager.Instance.TranslatePrevStar();
            }
            if (ScenarioManager.Instance.CurrentRedPlanetsNum > nPrevRPNumber)
            {
                // The coroutine is started on the ApplicationMgr instance rather than on this
                // panel.
                Assets.Script.Manager.General.ApplicationMgr.Instance.StartCoroutine(PlayGetRPEffect(nLastPassedScenario));
            }

            for (int i = 0; i < scenarioButtonList.Count; i++)
            {
                bool bIsUnLocked = false;
                EScenarioType eScenarioType = (EScenarioType)i;
                ScenarioRedPlanetItem item_RP = Plugin.Utilities.Singleton<ScenarioRedPlanetConfig>.Instance.GetItem(i);
                // A scenario with no config row counts as costing 0 and is therefore unlocked.
                int nRPCountToUnLock = item_RP != null ? item_RP.Require_Red_Planet_Number : 0;
                // Unlocked when it is the tutorial, has a pass record, or costs nothing; otherwise
                // it stays locked even if the player can afford it, until unlocked explicitly.
                if (eScenarioType == EScenarioType.TUTORIAL || ScenarioManager.Instance.ScenarioPassRecord.ContainsKey(eScenarioType) || nRPCountToUnLock == 0)
                {
                    bIsUnLocked = true;
                }

                Button scenarioButton = scenarioButtonList[i];
                Image scenarioImage = scenarioButton.transform.FindChild("scenario_image").GetComponent<Image>();

                scenarioButton.interactable = bIsUnLocked;
                scenarioImage.color = bIsUnLocked ? Color.white : Color.grey;

                // need_count text
                if (null == scenarioButton.transform.FindChild("LockSample"))
                {
                    GameObject lockSample = GameObject.Instantiate(LockSample);
                    lockSample.transform.SetParent(LockSample.transform.parent);
                    lockSample.transform.localScale = LockSample.transform.localScale;

                    lockSample.transform.SetParent(scenarioButton.transform);
                    // The badge sits 40 units below the button's centre at unit scale.
                    lockSample.transform.localPosition = new Vector3(0.0f, -40.0f, 0.0f);
                    lockSample.transform.localScale = Vector3.one;

                    // Kept disabled so the unlock animation plays only when PlayUnLockEffect
                    // enables the Animator.
                    lockSample.GetComponent<Animator>().enabled = false;
                    lockSample.name = "LockSample";

                    string strHasCount = string.Format(LocalizationManager.Instance.GetText("LOC_UI_Scenario_Unlock_Amount"), nRPCountToUnLock);
                    lockSample.transform.FindChild("ico_star/need_count").GetComponent<Text>().text = strHasCount;
                }

                IList<GameDifficulty> listDifficulty = ScenarioManager.Instance.GetPassDifficulty(eScenarioType);
                // Marked complete once passed on three or more difficulties; the tutorial is
                // always marked complete.
                if (eScenarioType == EScenarioType.TUTORIAL || (listDifficulty != null && listDifficulty.Count >= 3))
                {
                    scenarioButton.transform.FindChild("img_complete").gameObject.SetActive(true);
                }
                else
                {
                    scenarioButton.transform.FindChild("img_complete").gameObject.SetActive(false);
                }

                // The lock badge shows only while locked, and the background and description only
                // while unlocked.
                scenarioButton.transform.FindChild("LockSample").gameObject.SetActive(!bIsUnLocked);
                scenarioButton.transform.FindChild("Image_bg").gameObject.SetActive(bIsUnLocked);
                scenarioButton.transform.FindChild("Text_Description").gameObject.SetActive(bIsUnLocked);
                // Replaces the listener of the last show, so a click calls OnClickUnLockBtn once; the
                // lambda captures the per-iteration eScenarioType, so each button passes its own scenario.
                scenarioButton.transform.FindChild("LockSample/Btn_UnlockNow").GetComponent<Button>().onClick.RemoveAllListeners();
                scenarioButton.transform.FindChild("LockSample/Btn_UnlockNow").GetComponent<Button>().onClick.AddListener(() => OnClickUnLockBtn(eScenarioType));

                // A config row with Is_Open 0 overrides everything above: the button is greyed and
                // disabled, its other parts hidden and ComeSoon shown, even if it was unlocked.
                ScenarioOpenItem item = Plugin.Utilities.Singleton<ScenarioOpenConfig>.Instance.GetItem(i);
                if (item != null && item.Is_Open == 0)
                {
                    scenarioButton.interactable = false;
                    scenarioImage.color = Color.grey;
                    scenarioButton.transform.FindChild("LockSample").gameObject.SetActive(false);
                    scenarioButton.transform.FindChild("Image_bg").gameObject.SetActive(false);
                    scenarioButton.transform.FindChild("Text_Description").gameObject.SetActive(false);
                    scenarioButton.transform.FindChild("Text_title").gameObject.SetActive(false);
                    scenarioButton.transform.FindChild("ComeSoon").gameObject.SetActive(true);
                }
                else
                {
                    scenarioButton.transform.FindChild("ComeSoon").gameObject.SetActive(false);
                }
            }

            // Colours with the count from before any reward; PlayGetRPEffect recolours with the
            // new total once it lands.
            RefreshRPNumberColor(nPrevRPNumber);

            BtnDebugAddRP.gameObject.SetActive(false);

            // game time control
            switch (GetTimeType())
            {
                case UITimeType.StopGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
                    break;

                case UITimeType.StartGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
                    break;

                case UITimeType.EndGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
                    break;
            }
        }

        public override void OnHidePanel()
        {
            // game time control
            if (GetTimeType() == UITimeType.StopGame)
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }
        }

        /// <summary>
        /// Paints each cost text red when the scenario needs more red planets than nRPNumber, white
        /// otherwise; for example cost 10 with 7 owned is red, with 10 owned white.
        /// </summary>
        void RefreshRPNumberColor(int nRPNumber)
        {
            for (int i = 0; i < scenarioButtonList.Count; i++)
            {
                EScenarioType eScenarioType = (EScenarioType)i;
                ScenarioRedPlanetItem item_RP = Plugin.Utilities.Singleton<ScenarioRedPlanetConfig>.Instance.GetItem(i);
                int nNeedRPNumber = item_RP != null ? item_RP.Require_Red_Planet_Number : 0;
                Button scenarioButton = scenarioButtonList[i];
                Text text = scenarioButton.transform.FindChild("LockSample/ico_star/need_count").GetComponent<Text>();
                text.color = (nNeedRPNumber > nRPNumber) ? new Color(1.0f, 0.192156862745098f, 0.192156862745098f)  : Color.white;
            }
        }

        /// <summary>
        /// ClickAvoid goes on at once so a second click cannot start another selection. The
        /// tutorial asks for confirmation first; every other index stores the scenario, opens the
        /// difficulty popup and destroys this panel.
        /// </summary>
        public void OnClickScenario(int index)
        {
            ClickAvoid.SetActive(true);
            SoundManager.PlaySFX("ui_general_click");

            //select tutorial
            if (index == 0)
            {
                // OK sets tutorial on easy, starts the start menu's fade and logs a NewGame event;
                // CANCEL only releases ClickAvoid, so the panel stays usable.
                UIGeneralManager.MessageBox(EMBType.WARNING, LocalizationManager.Instance.GetText("LOC_Message_Box_Tutorial"), EMBButton.DEFAULT).onButtonClick = delegate(Panel_PopUpMessageBox mb, EMBButton btn)
                {
                    if (btn == EMBButton.OK)
                    {
                        ScenarioManager.Instance.CurrentScenarioType = EScenarioType.TUTORIAL;
                        ScenarioManager.Instance.Difficulty = GameDifficulty.EASY;
                        Panel_StartMenu startManu = UIGeneralManager.Instance.GetPanel(UIPanelType.Start_Menu) as Panel_StartMenu;
                        startManu.StartGameFadeOut();
                        // The handler unsubscribes itself in _OnEndFadeOut, so the panel is
                        // destroyed once, after the fade finishes.
                        SceneManager.Instance.OnEndFadeOut += _OnEndFadeOut;
                        Dictionary<EDataTrackType, object> dic = new Dictionary<EDataTrackType, object>();
                        dic.Add(EDataTrackType.scenarioId, ScenarioManager.Instance.CurrentScenarioType.ToString());
                        dic.Add(EDataTrackType.difficulty, "TUTORIAL");
                        DataTrackManager.Instance.SetEventLog(EDataTrackType.NewGame, dic);

                    }
                    else if (btn == EMBButton.CANCEL)
                    {
                        ClickAvoid.SetActive(false);
                    }
                };
                return;
            }

            switch ((EScenarioType)index)
            {
                case EScenarioType.SCENARIO1:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO1;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;

                case EScenarioType.SCENARIO2:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO2;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;

                case EScenarioType.SCENARIO3:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO3;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;

                case EScenarioType.SCENARIO4:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO4;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;

                case EScenarioType.SCENARIO5:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO5;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;

                case EScenarioType.SCENARIO6:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO6;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;

                case EScenarioType.SCENARIO7:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO7;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;
                // Any index outside the listed scenarios falls back to SCENARIO1.
                default:
                    ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO1;
                    UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Difficulty, true);
                    UIGeneralManager.Instance.DestroyPanel(GetPanelType());
                    break;
            }
        }

        /// <summary>
        /// Hides this panel instead of destroying it, and clears the start menu's isForbitClick
        /// flag when that panel exists.
        /// </summary>
        public void OnClickBack()
        {
            SoundManager.PlaySFX("ui_click_cancel");
            Panel_StartMenu startManu = UIGeneralManager.Instance.GetPanel(UIPanelType.Start_Menu) as Panel_StartMenu;
            if (startManu != null)
            {
                startManu.isForbitClick = false;
            }
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Adds 5 red planets and refreshes the counter and cost colours; the button that would
        /// call it is hidden on every show.
        /// </summary>
        public void OnClickAddRP()
        {
            ScenarioManager.Instance.CurrentRedPlanetsNum = ScenarioManager.Instance.CurrentRedPlanetsNum + 5;
            RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
            RefreshRPNumberColor(ScenarioManager.Instance.CurrentRedPlanetsNum);
        }

        /// <summary>
        /// Chooses among three outcomes from the cost. For cost 0 it unlocks at once, and DoUnLock
        /// hides the popup again. For cost 10 with 12 owned, the popup copies the button's title,
        /// image and description and shows a consume button labelled 10. With 7 owned it shows the
        /// shop button and records the entrance.
        /// </summary>
        public void OnClickUnLockBtn( EScenarioType eScenarioType )
        {
            SoundManager.PlaySFX("ui_general_click");

            ClickAvoid.SetActive(true);
            UnLockPopup.SetActive(true);
            m_eScenarioToBeUnLocked = eScenarioType;
            ScenarioRedPlanetItem item_RP = Plugin.Utilities.Singleton<ScenarioRedPlanetConfig>.Instance.GetItem((int)eScenarioType);
            int nConsume = item_RP != null ? item_RP.Require_Red_Planet_Number : 0;
            
            if (nConsume == 0)
            {
                DoUnLock();
            }
            else if (nConsume <= ScenarioManager.Instance.CurrentRedPlanetsNum)
            {
                // The popup contents are copied from the scenario's own button, so they match what
                // the list shows.
                Button scenarioButton = scenarioButtonList[(int)m_eScenarioToBeUnLocked];
                Text text = UnLockPopup.transform.FindChild("Description").GetComponent<Text>();
                text.text = scenarioButton.transform.FindChild("Text_Description").GetComponent<Text>().text;
                Image image = UnLockPopup.transform.FindChild("Image").GetComponent<Image>();
                image.sprite = scenarioButton.transform.FindChild("scenario_image").GetComponent<Image>().sprite;
                Text text2 = UnLockPopup.transform.FindChild("Text_title").GetComponent<Text>();
                text2.text = scenarioButton.transform.FindChild("Text_title").GetComponent<Text>().text;

                // The same text object is written in both branches; in the shop branch the consume
                // button that holds it is hidden.
                text2 = UnLockPopupConsumeBtn.transform.GetComponentInChildren<Text>(true);
                text2.text = nConsume.ToString();
                UnLockPopupConsumeBtn.gameObject.SetActive(true);
                UnLockPopupShopBtn.gameObject.SetActive(false);
            }
            else
            {
                Button scenarioButton = scenarioButtonList[(int)m_eScenarioToBeUnLocked];
                Text text = UnLockPopup.transform.FindChild("Description").GetComponent<Text>();
                text.text = scenarioButton.transform.FindChild("Text_Description").GetComponent<Text>().text;
                Image image = UnLockPopup.transform.FindChild("Image").GetComponent<Image>();
                image.sprite = scenarioButton.transform.FindChild("scenario_image").GetComponent<Image>().sprite;
                Text text2 = UnLockPopup.transform.FindChild("Text_title").GetComponent<Text>();
                text2.text = scenarioButton.transform.FindChild("Text_title").GetComponent<Text>().text;

                text2 = UnLockPopupConsumeBtn.transform.GetComponentInChildren<Text>(true);
                string strText = LocalizationManager.Instance.GetText("LOC_IAP_Purchase_Page_Btn_Goto");
                text2.text = strText;
                UnLockPopupConsumeBtn.gameObject.SetActive(false);
                UnLockPopupShopBtn.gameObject.SetActive(true);

                // The scenario is cast to Entrance by number, so the two enums' values must line
                // up.
                Panel_RedPlanet_Shop.entrance = (Entrance)m_eScenarioToBeUnLocked;
            }
        }

        /// <summary>
        /// Closes the popup and releases ClickAvoid without changing m_eScenarioToBeUnLocked.
        /// </summary>
        public void OnClickPopupCancelBtn()
        {
            SoundManager.PlaySFX("ui_click_cancel");
            UnLockPopup.SetActive(false);
            ClickAvoid.SetActive(false);
        }

        /// <summary>
        /// Reached from the consume button, which is shown only when the cost is at most the
        /// current count.
        /// </summary>
        public void OnClickPopupUnLockBtn()
        {
            SoundManager.PlaySFX("ui_general_click");
            DoUnLock();
        }


        /// <summary>
        /// Opens the shop through the plus button. The panel type is recorded so the shop knows
        /// where it came from, then this panel is hidden.
        /// </summary>
        public void OnClickPlusBtn()
        {
            Panel_RedPlanet_Shop.entrance = Entrance.SHOP_BUTTON;
            SoundManager.PlaySFX("ui_general_click");
            Panel_RedPlanet_Shop.PreviousPanelType = GetPanelType();
            UIGeneralManager.Instance.ShowPanel(UIPanelType.RedPlanetShop, true);
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
            UnLockPopup.SetActive(false);
        }

        /// <summary>
        /// Same as OnClickPlusBtn except that the entrance set by OnClickUnLockBtn is kept.
        /// </summary>
        public void OnClickPopupShopBtn()
        {
            SoundManager.PlaySFX("ui_general_click");
            Panel_RedPlanet_Shop.PreviousPanelType = GetPanelType();
            UIGeneralManager.Instance.ShowPanel(UIPanelType.RedPlanetShop, true);
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
            UnLockPopup.SetActive(false);
        }

        /// <summary>
        /// Re-reads the cost for m_eScenarioToBeUnLocked and subtracts it without checking the
        /// balance, relying on callers: it is reached with cost 0 or through the consume button. It
        /// then unlocks, updates the counter, starts the unlock animation and logs the currency
        /// spent.
        /// </summary>
        public void DoUnLock()
        {
            UnLockPopup.SetActive(false);
            ScenarioRedPlanetItem item_RP = Plugin.Utilities.Singleton<ScenarioRedPlanetConfig>.Instance.GetItem((int)m_eScenarioToBeUnLocked);
            int nConsume = item_RP != null ? item_RP.Require_Red_Planet_Number : 0;
            ScenarioManager.Instance.CurrentRedPlanetsNum -= nConsume;
            ScenarioManager.Instance.UnLockScenario(m_eScenarioToBeUnLocked);
            RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
            Assets.Script.Manager.General.ApplicationMgr.Instance.StartCoroutine(PlayUnLockEffect());

            Dictionary<EDataTrackType, object> dicDT = new Dictionary<EDataTrackType, object>();
            dicDT.Add(EDataTrackType.scenarioId, m_eScenarioToBeUnLocked.ToString());
            dicDT.Add(EDataTrackType.scenarioCurrencySpent, nConsume);
            DataTrackManager.Instance.SetEventLog(EDataTrackType.ScenarioCurrency, dicDT);
        }

        /// <summary>
        /// Waits 1.5 seconds with clicks blocked, then places the effect on the passed scenario's
        /// button and moves it toward RPGetEffectTarget by speed times deltaTime each frame.
        /// </summary>
        IEnumerator PlayGetRPEffect( int nIndex )
        {
            RPGetEffect.gameObject.SetActive(false);
            ClickAvoid.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            RPGetEffect.gameObject.SetActive(true);
            RectTransform rectTransform = scenarioButtonList[nIndex].GetComponent<RectTransform>();
            RPGetEffect.position = rectTransform.position;

            float fDistance;
            Vector3 v3Direction;
            Vector3 v3MoveVec;
            float fSqrMagnitude;
            while (true)
            {
                fDistance = Vector3.Distance(RPGetEffectTarget.position, RPGetEffect.position);
                v3Direction = (RPGetEffectTarget.position - RPGetEffect.position).normalized;
                v3MoveVec = v3Direction * Time.deltaTime * RPGetEffectSpeed;
                fSqrMagnitude = v3MoveVec.sqrMagnitude;

                // Stops when the squared step length reaches the remaining distance; for example
                // speed 600 at 0.02 seconds per frame gives a step of 12, squared 144, so it stops
                // within 144 units.
                if (fSqrMagnitude >= fDistance)
                {
                    RPGetEffect.gameObject.SetActive(false);
                    ClickAvoid.SetActive(false);
                    // Only here does the counter switch from the old count to the new total.
                    RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
                    break;
                }

                RPGetEffect.position += v3MoveVec;

                yield return null;
            }
            
            RefreshRPNumberColor(ScenarioManager.Instance.CurrentRedPlanetsNum);
        }

        /// <summary>
        /// m_eScenarioToBeUnLocked is read once at the start, so the 3.5 second animation always
        /// finishes on the scenario it began with. The unlock button is hidden and the badge
        /// Animator enabled first; afterwards the badge is hidden and the button is made clickable,
        /// white and fully shown.
        /// </summary>
        IEnumerator PlayUnLockEffect()
        {
            int nScenario = (int)m_eScenarioToBeUnLocked;
            Button scenarioButton = scenarioButtonList[nScenario];
            Transform lockSample = scenarioButton.transform.FindChild("LockSample");
            lockSample.FindChild("Btn_UnlockNow").gameObject.SetActive(false);
            lockSample.GetComponent<Animator>().enabled = true;
            yield return new WaitForSeconds(3.5f);

            lockSample.gameObject.SetActive(false);
            scenarioButton.interactable = true;
            scenarioButton.transform.FindChild("scenario_image").GetComponent<Image>().color = Color.white;
            ClickAvoid.SetActive(false);
            RefreshRPNumberColor(ScenarioManager.Instance.CurrentRedPlanetsNum);

            scenarioButton.transform.FindChild("Image_bg").gameObject.SetActive(true);
            scenarioButton.transform.FindChild("Text_Description").gameObject.SetActive(true);
        }

        /// <summary>
        /// Removes itself from OnEndFadeOut before destroying the panel, so a later fade does not
        /// call it on a destroyed panel.
        /// </summary>
        void _OnEndFadeOut()
        {
            SceneManager.Instance.OnEndFadeOut -= _OnEndFadeOut;
            UIGeneralManager.Instance.DestroyPanel(GetPanelType());
        }
    }
}
