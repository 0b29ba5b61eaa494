/*
 * Runs the start menu. It offers new game, load, settings, shop and social buttons, and shows the
 * version, the red planet count and a notification permission prompt. A two-second click lock, set
 * by Start and Load and cleared by Update, keeps repeated taps from launching twice. Starting a
 * new game and loading both enter the scenario from a coroutine after one frame. A new game sets
 * needShowSenario, so the next OnShowPanel opens scenario select, and it hides the menu only when
 * the scene fade out ends. Loading hides the menu immediately. The notification choice and its
 * time are saved through SaveLoadManager and read back on each show.
 */
using System.Collections;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.ServiceSocial;
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Notifications;
using System;

namespace Assets.Script.UI
{
    public class Panel_StartMenu : UIPanelBase
    {
        public GameObject Bt_achievement;
        public GameObject Bt_leadboard;
        public GameObject Bt_share;
        public GameObject Bt_Load;
        public GameObject Bt_Start;
        public GameObject Bt_Option;
        public Button StartButton;
        public Button LoadButton;
        public GameObject startMenuObj;

        public Animator fadeEffectAnimator;
        public Button CloseButton;
        public Button NextButton;
        public Text TutorialText;
        public Text InfoText;
        public Text VersionText;
        public Text RPNumber;
        public GameObject notifyWarningPanel;

        /// <summary>
        /// While true, clicks on Start and Load are ignored; setting it true restarts the timer
        /// that Update uses to release it.
        /// </summary>
        private bool _isForbitClick = false;
        public bool isForbitClick
        {
            set
            {
                _isForbitClick = value;
                if (_isForbitClick)
                {
                    waitTimeToEnableClick = 0f;
                }
            }
            get
            {
                return _isForbitClick;
            }
        }
        private float waitTimeToEnableClick = 0f;
        private float waitTime = 2f;

        /// <summary>
        /// Counts time while clicks are locked and unlocks once more than waitTime (2 seconds) has
        /// passed; at 60 frames per second that is about 121 frames. The lock therefore releases on
        /// its own even if no dialog callback clears it.
        /// </summary>
        private void Update()
        {
            if (isForbitClick)
            {
                waitTimeToEnableClick += Time.deltaTime;
                if (waitTimeToEnableClick > waitTime)
                {
                    isForbitClick = false;
                }
            }
        }

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Start_Menu;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.StartGame;
        }

        public override void OnShowPanel()
        {
            // Subscribes UpdateCurrentRP so the red planet count stays current while the menu
            // exists; the handler is added again on each show.
            ScenarioManager.Instance.OnCurrentRPChanged += UpdateCurrentRP;
            var eventData = new System.Collections.Generic.Dictionary<string, object>();
            eventData.Add("Enter", "MainMenu");
            DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.MainMenu, eventData);
            SoundManager.PlayConnection("mus_menu", false);
            SoundManager.Instance.isFirstEnter = false;
            isForbitClick = false;

            // needShowSenario is set by OnStartNewGame; when the menu is shown again the flag is
            // consumed and the scenario select popup opens after the current frame ends.
            if (UIGeneralManager.Instance.needShowSenario)
            {
                UIGeneralManager.Instance.needShowSenario = false;
                StartCoroutine(DelayShowScenarioSelect());
            }

            if (startMenuObj != null)
            {
                startMenuObj.SetActive(true);
            }

            // Load is clickable only when a save exists, and its label is greyed to match.
            bool isSaveExist = SaveLoadManager.Instance.IsSaveExist();
            LoadButton.interactable = isSaveExist;

            if (isSaveExist)
            {
                LoadButton.transform.FindChild("Text").GetComponent<Text>().color = Color.white;
            }
            else
            {
                LoadButton.transform.FindChild("Text").GetComponent<Text>().color = Color.grey;
            }

            //set camera info
            if (Cameras.CameraControl.Instance != null)
            {
                Cameras.CameraControl.Instance.IsInGame = false;
            }

            //Version display
            Version curVersion = DynamicUpdater.Instance.AppVersion;
            if (DynamicUpdater.Instance.AppVersion < DynamicUpdater.Instance.PersistentVersion)
            {
                curVersion = DynamicUpdater.Instance.PersistentVersion;
            }
            string str = curVersion.ToString();
            string format = LocalizationManager.Instance.GetText("LOC_VersionNumber");
            VersionText.text = string.Format(format, str);
            InfoText.text = string.Format("Date: {0}  P4: {1}", DynamicUpdater.Instance.AppDesc.ProducedDate, curVersion.Revision );
			InfoText.gameObject.SetActive (false);

            UpdateCurrentRP();

            // The prompt appears only if the player has not accepted it and at least seven whole
            // days have passed since it was last answered; TimeSpan.Days truncates, so 6 days 23
            // hours counts as 6 and keeps the prompt hidden.
            if (!ScenarioManager.Instance.lastNotifyWarningResult
                && new TimeSpan(DateTime.Now.Ticks - ScenarioManager.Instance.lastNotifyWarningTime.Ticks).Days >= 7)
            {
                notifyWarningPanel.SetActive(true);
            }
            else if (notifyWarningPanel.activeSelf)
            {
                notifyWarningPanel.SetActive(false);
            }
    }

        public override void OnHidePanel()
        {
            UIGeneralManager.Instance.DestroyPanel(GetPanelType());
        }

        private void UpdateCurrentRP()
        {
            if (RPNumber != null)
            {
                RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
            }
        }
        public void OnClickNagetiveNotify()
        {
            // Declining stores a false result with the current time and saves, which restarts the
            // seven-day wait checked in OnShowPanel.
            SoundManager.PlaySFX("ui_click_cancel");
            ScenarioManager.Instance.lastNotifyWarningResult = false;
            ScenarioManager.Instance.lastNotifyWarningTime = DateTime.Now;
            notifyWarningPanel.SetActive(false);
            SaveLoadManager.Instance.Save(true);
        }
        public void OnClickAllowNotify()
        {
            // Accepting stores a true result, so the prompt's first condition fails on later
            // shows, then saves and registers the device for local notifications.
            SoundManager.PlaySFX("ui_general_click");

            ScenarioManager.Instance.lastNotifyWarningResult = true;
            ScenarioManager.Instance.lastNotifyWarningTime = DateTime.Now;
            notifyWarningPanel.SetActive(false);
            SaveLoadManager.Instance.Save(true);
            LocalNotificationManager.Instance.RegisterDevice();
        }


        IEnumerator DelayShowScenarioSelect()
        {
            // Waiting for the end of the frame lets the start menu finish showing before the popup
            // opens.
            yield return new WaitForEndOfFrame();
            UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Scenario_Select);
        }

        /// <summary>
        /// 開始遊戲按鈕
        /// </summary>
        public void OnClickStart()
        {
            // The click sound plays even when the lock makes the click do nothing.
            SoundManager.PlaySFX("ui_general_click");

            if (isForbitClick)
            {
                return;
            }

            isForbitClick = true;

            // With an existing save the player must confirm first. OK goes to the tutorial if it
            // is unfinished and to scenario select otherwise. Cancel releases the click lock at
            // once instead of waiting for the timer.
            if (SaveLoadManager.Instance.IsSaveExist())
            {
                UIGeneralManager.MessageBox(EMBType.WARNING, LocalizationManager.Instance.GetText("LOC_Message_Box_Content_LoadExisting"), EMBButton.DEFAULT).onButtonClick = delegate(Panel_PopUpMessageBox mb, EMBButton btn)
                    {
                        if (btn == EMBButton.OK)
                        {
                            if (!ScenarioManager.Instance.IsTutorialFinished)
                            {
                                ScenarioManager.Instance.CurrentScenarioType = EScenarioType.TUTORIAL;
                                ScenarioManager.Instance.Difficulty = GameDifficulty.EASY;
                                StartGameFadeOut();
                            }
                            else
                            {
                                UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Scenario_Select);
                            }
                        }
                        else if (btn == EMBButton.CANCEL)
                        {
                            isForbitClick = false;
                        }
                    };
            }
            else if (!ScenarioManager.Instance.IsTutorialFinished)
            {
                // Without a save, an unfinished tutorial is forced on EASY difficulty and starts
                // right away.
                ScenarioManager.Instance.CurrentScenarioType = EScenarioType.TUTORIAL;
                ScenarioManager.Instance.Difficulty = GameDifficulty.EASY;
                StartGameFadeOut();
            }
            else
            {
                UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Scenario_Select);
            }
        }

        public void OnClickLoad()
        {
            SoundManager.PlaySFX("ui_general_click");

            if (isForbitClick)
            {
                return;
            }

            isForbitClick = true;
            //unlock
            ScenarioManager.Instance.IsStartNewGame = false;
            // Clears IsStartNewGame before the load coroutine runs; _LoadGame clears it again
            // after its one-frame wait.
            _OnLoadGameBeginFade();

            // The load event records the scenario type and the difficulty, with TUTORIAL written
            // in place of the difficulty when the scenario is the tutorial.
            var eventData = new System.Collections.Generic.Dictionary<DataTrack.EDataTrackType, object>();
            eventData.Add(DataTrack.EDataTrackType.scenarioId, ScenarioManager.Instance.CurrentScenarioType.ToString());
            if (ScenarioManager.Instance.CurrentScenarioType != EScenarioType.TUTORIAL)
            {
                eventData.Add(DataTrack.EDataTrackType.difficulty, ScenarioManager.Instance.Difficulty.ToString());
            }
            else
            {
                eventData.Add(DataTrack.EDataTrackType.difficulty, "TUTORIAL");
            }
            DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.LoadGame, eventData);
        }

        public void OnClickOption()
        {
            SoundManager.PlaySFX("ui_open_settings");
            UIGeneralManager.Instance.ShowPanel(UIPanelType.InGame_Settings);
        }

        public void OnClickFBConnect()
        {
            SoundManager.PlaySFX("ui_general_click");

            // Login is attempted only when not already connected, with null passed to Login.
            if (!GameSettings.Instance.IsFacebookConnected)
            {
                SocialManager.Instance.facebook.Login(null);
            }
        }
        /// <summary>
        /// Shares to Facebook, through the share prompt while the player is not signed in.
        /// </summary>
        public void OnClickShare()
        {
            SoundManager.PlaySFX("ui_general_click");
            SocialManager.Instance.facebook.Share();
        }

        public void OnClickAchievement()
        {
            SoundManager.PlaySFX("ui_general_click");

            // The achievements and leaderboard UIs open only when their services exist; otherwise
            // the click just plays a sound.
            if (SocialManager.Instance.achievement != null)
            {
                SocialManager.Instance.achievement.ShowAchievementsUI();
            }
        }

        public void OnClickLeaderboard()
        {
            SoundManager.PlaySFX("ui_general_click");

            if (SocialManager.Instance.leaderboard != null)
            {
                SocialManager.Instance.leaderboard.ShowLeaderboardUI();
            }
        }

        public void OnClickPopupShopBtn()
        {
            SoundManager.PlaySFX("ui_general_click");

            // Records this panel as the shop's previous panel, then opens the shop and hides this
            // menu.
            Panel_RedPlanet_Shop.PreviousPanelType = this.GetPanelType();
            UIGeneralManager.Instance.ShowPanel(UIPanelType.RedPlanetShop);
            UIGeneralManager.Instance.ShowPanel(this.GetPanelType(), false);
        }

        public IEnumerator OnStartNewGame()
        {
            // Waits one frame, then flags that a new game is starting and that scenario select
            // should show when the menu returns, before entering the scenario.
            yield return null;
            UIGeneralManager.Instance.needShowSenario = true;
            ScenarioManager.Instance.IsStartNewGame = true;
            //then load
            ScenarioManager.Instance.EnterScenario();
            // Subscribed after EnterScenario; _OnEndFadeOut removes itself, so the menu is hidden
            // once, when the fade out ends.
            SceneManager.Instance.OnEndFadeOut += _OnEndFadeOut;
        }

        public void StartGameFadeOut()
        {
            StartCoroutine(OnStartNewGame());
        }

        private void _OnEndFadeOut()
        {
            SceneManager.Instance.OnEndFadeOut -= _OnEndFadeOut;
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

        private void _StartFadeOut()
        {
        }

        public IEnumerator ShowHideHUD(bool isShow)
        {
            yield return null;
        }

        public void OnFadeIn()
        {
            if (startMenuObj != null)
            {
                startMenuObj.SetActive(false);
            }
        }

        public void OnClickNewsButtonOk()
        {
        }

        public void OnEndFadeProcess()
        {
        }

        private void _OnLoadGameBeginFade()
        {
            // OnLoadGameInFade starts the same coroutine.
            StartCoroutine(_LoadGame());
        }

        public void OnLoadGameInFade()
        {
            StartCoroutine(_LoadGame());
        }

        private IEnumerator _LoadGame()
        {
            yield return null;
            //unlock
            ScenarioManager.Instance.IsStartNewGame = false;
            //then load
            ScenarioManager.Instance.EnterScenario();
            // Unlike a new game, loading hides the menu right after EnterScenario rather than at
            // the end of the fade.
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

        public void OnEndLoadGameFade()
        {
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

    }
}
