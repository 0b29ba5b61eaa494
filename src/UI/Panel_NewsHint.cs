/*
 * A pausing in-game panel shows a news item in a red or blue frame, or as a smaller hint, and runs
 * scripted tutorial sequences (sea-level rise, disaster button, CCS appearance). SetLayout picks
 * the frame, caches its child widgets, fills the text and picture, then hands off to
 * RealizeTutorialType, which either plays an open sound or starts a coroutine. The coroutines hide
 * the news, drive HUD effects and the camera through WorldManager flags, and where needed wait for
 * OnClickOk to bump tutorialFlowStep. Closing goes through HidePanelNormally, which steps to
 * NewsManager's next must-have item, shrinks the panel into the news list, or closes at once.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The panel pauses the game while shown and resumes it on hide unless UIManager still needs
    /// time stopped.
    /// </summary>
    public class Panel_NewsHint : UIPanelBase
    {
        /// <summary>
        /// Style 0 of SetLayout uses RedPanel and style 1 uses BluePanel; showing one deactivates
        /// the other.
        /// </summary>
        public GameObject RedPanel;
        public GameObject BluePanel;

        public Text TextHintContent; //提示通用内容

        public Button HintNextButton; //提示通用按钮
        public Button HintCloseButton; //提示通用按钮
        public Image BG; //大背景
        public List<Sprite> backImages; //图像
        public List<Sprite> expressionImages; //表情图像
        public GameObject HintPanel; //新闻的提示

        public GameObject TutorialPanel; //教学的提示

        public GameObject DisasterPanel; //灾害按钮的提示
        public GameObject DisasterPanel_0; //灾害按钮的提示0
        public GameObject DisasterPanel_1; //灾害按钮的提示1
        public GameObject DisasterPanel_2; //灾害按钮的提示2

        public GameObject DisasterHintPanel; //灾害按钮分布情况提示
        public Text TextTutorialContent; //教学通用内容

        public Transform disasterTrans; //灾害按钮教学时的位置
        public Transform abilityTrans; //能力按钮教学时的位置

        /// <summary>
        /// These references are looked up by child path under whichever coloured panel SetLayout
        /// chose, so they are only valid after SetLayout has run at least once.
        /// </summary>
        protected GameObject NewsPanel;
        protected Text TextNewsTitle;
        protected Text TextNewsContent;

        protected Image NewsEventImage;
        protected Image HostFace;
        protected Button NewsButtonClose;
        protected Button NewsButtonNext;
        protected Transform flowTransform;

        /// <summary>
        /// Set by SetLayout and read by OnClickOk to decide whether a click advances a tutorial or
        /// closes the panel.
        /// </summary>
        protected TutorialType tutorialType;
        /// <summary>
        /// Captured in OnShowPanel; tutorials set BG transparent and these saved values put it
        /// back.
        /// </summary>
        protected Color originalBgColor;
        /// <summary>
        /// The sea-level coroutines reset this to 0 and loop until OnClickOk increments it.
        /// </summary>
        protected int tutorialFlowStep;

        /// <summary>
        /// Ability button state saved by WaitHudAnimation so OnClickAbilityButton can put the
        /// button and its hints back under their original parent at their original local positions.
        /// </summary>
        protected GameObject _abilityButton;
        protected GameObject _abilityHints;
        protected RectTransform _abilityButtonParent;
        protected Vector3 _aButtonLocPos;
        protected Vector3 _aHintLocPos;

        protected bool isHintNews; //是否为小新闻

        protected int affectId = -1;

        /// <summary>
        /// Sorting order the thermometer canvas is raised to during the sea-level effect, then
        /// restored.
        /// </summary>
        protected int highestOrderIndex = 7;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_NewsHint;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.StopGame;
        }

        public override void OnShowPanel()
        {
            // Saved on every show, so a colour change made while the panel was visible is not the
            // one captured.
            originalBgColor = BG.color;
            tutorialType = TutorialType.NONE;
            // GetTimeType here returns StopGame, so the game is paused; the other cases serve
            // overrides of GetTimeType.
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
            BG.color = originalBgColor;
            // Time resumes only if no other open panel still requires it to be stopped.
            if (GetTimeType() == UITimeType.StopGame &&
                !UIManager.Instance.NeedStopTime())
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }
            ChangeBgm();
        }

        #region 教学CCS等登场流程

        //CCS登场流程
        private void AddCCSStartToTopNews()
        {
            // Queues the CCS start as a world-area top news item with id 0 at the current game
            // time.
            int affectId = 0;
            WorldManager.Instance.AddToTopNewsList(affectId, null, ENewsType.A, ENamePosition.NONE, ELocType.CCS_START,
                ENewsArea.WORLD, TimeManager.Instance.GameTime);
        }

        /// <summary>
        /// 设置界面
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="pictureId"></param>
        /// <param name="hostExpress"></param>
        /// <param name="IsHint">是否为小新闻</param>
        /// <param name="tutorialType"></param>
        /// <param name="style"></param>
        /// <param name="flowTransform"></param>
        /// <param name="needPlayAnimation"></param>
        public void SetLayout(string title, string content, int pictureId, int hostExpress, bool IsHint = false,
            TutorialType tutorialType = TutorialType.NONE, int style = 0, Transform flowTransform = null,
            bool needPlayAnimation = true)
        {
            // Host face index is style block times 3 plus hostExpress: blue (block 0) with
            // hostExpress 2 uses expressionImages[2], red (block 1) with hostExpress 2 uses [5];
            // hostExpress of 3 or more reaches the next block or past the list's end. A style
            // other than 0 or 1 leaves the references from the previous call in place.
            var iconNum = 0;
            var iconPerNum = 3;
            if (style == 0)
            {
                NewsPanel = RedPanel;
                BluePanel.SetActive(false);
                if (!RedPanel.activeSelf)
                {
                    RedPanel.SetActive(true);
                }
                TextNewsTitle =
                    RedPanel.transform.FindChild("img_mask/titleImage/TitleText").GetComponent<Text>();
                TextNewsContent =
                    RedPanel.transform.FindChild("img_mask/DescriptionText").GetComponent<Text>();
                NewsEventImage =
                    RedPanel.transform.FindChild("img_mask/outlineImage/NewsImage").GetComponent<Image>();
                HostFace =
                    RedPanel.transform.FindChild("img_mask/img_char/img_face").GetComponent<Image>();
                iconNum = 1;
                HostFace.sprite = expressionImages[iconNum*iconPerNum + hostExpress];
                NewsButtonNext =
                    RedPanel.transform.FindChild("ButtonNext").GetComponent<Button>();
                NewsButtonClose =
                    RedPanel.transform.FindChild("ButtonClose").GetComponent<Button>();
            }
            else if (style == 1)
            {
                NewsPanel = BluePanel;
                if (!BluePanel.activeSelf)
                {
                    BluePanel.SetActive(true);
                }
                RedPanel.SetActive(false);
                TextNewsTitle =
                    BluePanel.transform.FindChild("img_mask/titleImage/TitleText").GetComponent<Text>();
                TextNewsContent =
                    BluePanel.transform.FindChild("img_mask/DescriptionText").GetComponent<Text>();
                NewsEventImage =
                    BluePanel.transform.FindChild("img_mask/outlineImage/NewsImage").GetComponent<Image>();
                HostFace =
                    BluePanel.transform.FindChild("img_mask/img_char/img_face").GetComponent<Image>();
                iconNum = 0;
                HostFace.sprite = expressionImages[iconNum*iconPerNum + hostExpress];
                NewsButtonNext =
                    BluePanel.transform.FindChild("ButtonNext").GetComponent<Button>();
                NewsButtonClose =
                    BluePanel.transform.FindChild("ButtonClose").GetComponent<Button>();
            }


            //小新闻是否有按钮
            if (tutorialType != TutorialType.NONE && NewsManager.Instance.HasMustHave())
            {
                NewsButtonNext.interactable = true;
                NewsButtonNext.gameObject.SetActive(true);
                NewsButtonClose.gameObject.SetActive(false);
            }
            else
            {
                NewsButtonClose.interactable = true;
                NewsButtonNext.gameObject.SetActive(false);
                NewsButtonClose.gameObject.SetActive(true);
            }


            TextNewsTitle.text = title;
            TextNewsContent.text = content;
            // The hint text gets the same content so either presentation can be shown without
            // another call.
            TextHintContent.text = content;

            if (tutorialType != TutorialType.NONE)
            {
                TextTutorialContent.text = content;
            }

            //调用函数来控制小新闻下一步按键是否有效
            SetHintLayout(false);

            if (DisasterPanel != null)
            {
                DisasterPanel.SetActive(false);
            }
            TutorialPanel.SetActive(false);
            BG.gameObject.SetActive(true);
            BG.color = originalBgColor;
            // IsHint chooses between the hint panel and the news frame; each is toggled only when
            // its state differs.
            if (IsHint != HintPanel.activeSelf)
            {
                HintPanel.SetActive(IsHint);
            }
            if (!IsHint != NewsPanel.activeSelf)
            {
                NewsPanel.SetActive(!IsHint);
            }


            // A null sprite at pictureId falls back to picture 0; an index beyond the list's end
            // throws rather than falling back.
            if (backImages[pictureId] != null)
            {
                NewsEventImage.sprite = backImages[pictureId];
            }
            else
            {
                NewsEventImage.sprite = backImages[0];
            }

            // These are stored before RealizeTutorialType because it reads tutorialType and
            // isHintNews, and PlayAnimation comes last so panels the tutorial just hid are skipped
            // by its activeSelf checks.
            this.tutorialType = tutorialType;
            this.flowTransform = flowTransform;
            isHintNews = IsHint;

            RealizeTutorialType();

            if (needPlayAnimation)
            {
                PlayAnimation();
            }
        }

        protected virtual void RealizeTutorialType()
        {
            // The CCS and disaster tutorials clear the background and hide both news views before
            // their coroutines run; the sea-level ones keep the background and block the disaster
            // button until their coroutine ends. Plain news only plays an opening sound, differing
            // for hint and big news.
            switch (tutorialType)
            {
                case TutorialType.CCS_FIRST_APPEAR:
                    WorldManager.Instance.IsSequenceStart = true;
                    BG.color = new Color(0, 0, 0, 0);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);

                    StartCoroutine(CCSTutorialFlow());
                    break;
                case TutorialType.SHOW_DISASTER_BUTTON:
                    WorldManager.Instance.IsSequenceStart = true;
                    BG.color = new Color(0, 0, 0, 0);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);

                    StartCoroutine(DisasterTutorialFlow());
                    break;
                case TutorialType.ICEMELT_GREENLAND: //海平面上升的提示教学1
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    WorldManager.Instance.FobitDisasterButtonForTutorial = true;
                    StartCoroutine(SeaLevelRising1());
                    break;
                case TutorialType.ICELMELT_SOUTHPOLE: //海平面上升的提示教学2
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    WorldManager.Instance.FobitDisasterButtonForTutorial = true;
                    StartCoroutine(SeaLevelRising2());
                    break;
                default:
                    if (isHintNews)
                    {
                        SoundManager.PlaySFX("hud_ingame_dialog", false, 0f, float.MaxValue, float.MaxValue);
                    }
                    else
                    {
                        SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup", false, 0f, float.MaxValue, float.MaxValue);
                    }
                    break;
            }
        }

        //Ice melt in Greenland
        protected virtual IEnumerator SeaLevelRising1()
        {
            // Both sea-level flows cast panels from UIManager; the HUD panel is used without a
            // null check, so it must be open when this runs.
            Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            Panel_NewsSmall smallPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            yield return new WaitForSeconds(0.2f);
            // Setting maxLastTime to 0 on an open small news panel is repeated on every frame of
            // the camera sequence below.
            if (smallPanel != null && smallPanel.gameObject.activeSelf)
            {
                smallPanel.maxLastTime = 0;
            }
            // Polls every 0.2 s until the HUD fade animation finishes.
            while (panel.IsFadeInOutAnimPlaying())
            {
                yield return new WaitForSeconds(0.2f);
            }
            //调至Nh3的全局特效遮罩特效上，
            WorldManager.Instance.IsSequenceStart = false;
            GameObject effectObj = panel.themometerTrans.FindChild("ShinningAnim4C").gameObject;
            Canvas effectCanvas = panel.themometerTrans.transform.GetComponent<Canvas>();

            // The thermometer canvas goes to highestOrderIndex for the 2.5 s the effect plays and
            // then returns to its own order, so the restore must follow the wait.
            int originalIndex = effectCanvas.sortingOrder;
            effectCanvas.sortingOrder = highestOrderIndex;
            effectObj.SetActive(true);
            yield return new WaitForSeconds(2.5f);
            effectCanvas.sortingOrder = originalIndex;

            BG.gameObject.SetActive(false);
            effectObj.SetActive(false);

            // One frame passes between hiding the effect and starting the camera sequence.
            yield return null;
            WorldManager.Instance.IsSequenceStart = true;
            CameraControl.Instance.StartSeaLevelRisingSequence1();
            // The loop ends only when IsSequenceStart is cleared elsewhere after the camera
            // sequence starts.
            while (WorldManager.Instance.IsSequenceStart)
            {
                if (smallPanel != null && smallPanel.gameObject.activeSelf)
                {
                    smallPanel.maxLastTime = 0;
                }
                yield return null;
            }

            //小新闻提示再延迟出现
            SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup", false, 0f, float.MaxValue, float.MaxValue);
            TextNewsTitle.text = LocalizationManager.Instance.GetText("LOC_News_Title_Disaster_017");
            TextNewsContent.text = LocalizationManager.Instance.GetText("LOC_News_Content_Disaster_017");
            NewsPanel.SetActive(true);
            BG.gameObject.SetActive(true);

            NewsEventImage.sprite = backImages[4];
            PlayAnimation();

            // Waits until OnClickOk, routed through the ICEMELT_GREENLAND case, increments
            // tutorialFlowStep.
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            SoundManager.PlaySFX("hud_ingame_popdown", false, 0f, float.MaxValue, float.MaxValue);
            NewsPanel.SetActive(false);
            BG.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            panel.PlayChangePhaseAnimation();
            // Closes the panel with the same ShowPanel call every close path here uses, then
            // releases the phase change and disaster button flags set for the tutorial.
            UIManager.Instance.ShowPanel(GetPanelType(), false, false);
            WorldManager.Instance.ChangingPhase = false;
            WorldManager.Instance.FobitDisasterButtonForTutorial = false;
        }

        //Ice melt in South Pole
        protected virtual IEnumerator SeaLevelRising2()
        {
            Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            Panel_NewsSmall smallPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            yield return new WaitForSeconds(0.2f);
            if (smallPanel != null && smallPanel.gameObject.activeSelf)
            {
                smallPanel.maxLastTime = 0;
            }
            while (panel.IsFadeInOutAnimPlaying())
            {
                yield return new WaitForSeconds(0.2f);
            }
            //调至Nh3的全局特效遮罩特效上，
            WorldManager.Instance.IsSequenceStart = false;
            GameObject effectObj = panel.themometerTrans.FindChild("ShinningAnim6C").gameObject;
            Canvas effectCanvas = panel.themometerTrans.transform.GetComponent<Canvas>();

            int originalIndex = effectCanvas.sortingOrder;
            effectCanvas.sortingOrder = highestOrderIndex;
            effectObj.SetActive(true);
            yield return new WaitForSeconds(2.5f);
            effectCanvas.sortingOrder = originalIndex;

            BG.gameObject.SetActive(false);
            effectObj.SetActive(false);

            yield return null;
            WorldManager.Instance.IsSequenceStart = true;
            CameraControl.Instance.StartSeaLevelRisingSequence2();
            while (WorldManager.Instance.IsSequenceStart)
            {
                if (smallPanel != null && smallPanel.gameObject.activeSelf)
                {
                    smallPanel.maxLastTime = 0;
                }
                yield return null;
            }

            //小新闻提示
            TextNewsTitle.text = LocalizationManager.Instance.GetText("LOC_News_Title_Disaster_018");
            TextNewsContent.text = LocalizationManager.Instance.GetText("LOC_News_Content_Disaster_018");
            SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup", false, 0f, float.MaxValue, float.MaxValue);
            NewsPanel.SetActive(true);
            BG.gameObject.SetActive(true);

            NewsEventImage.sprite = backImages[6];
            PlayAnimation();

            tutorialFlowStep = 0;
            // Released by OnClickOk through the ICELMELT_SOUTHPOLE case.
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            NewsPanel.SetActive(false);
            BG.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            panel.PlayChangePhaseAnimation();
            UIManager.Instance.ShowPanel(GetPanelType(), false, false);
            WorldManager.Instance.ChangingPhase = false;
            WorldManager.Instance.FobitDisasterButtonForTutorial = false;
        }

        /// <summary>
        /// 播放音效（等待动画结束）
        /// </summary>
        /// <returns></returns>
        protected IEnumerator WaitHudAnimation()
        {
            // Waits out the HUD fade, then points the tutorial bubble at the ability button.
            var panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            yield return new WaitForSeconds(0.2f);
            while (panel.IsFadeInOutAnimPlaying())
            {
                yield return new WaitForSeconds(0.2f);
            }
            WorldManager.Instance.IsSequenceStart = false;

            SoundManager.PlaySFX("hud_ingame_hint", false, 0f, float.MaxValue, float.MaxValue);

            BG.color = originalBgColor;
            TutorialPanel.transform.position = abilityTrans.position;
            TutorialPanel.SetActive(true);
            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_UI_Hint_StartPhase");

            // The ability button and its hints are moved under this panel's RectTransform after
            // their local positions are saved; SetParent keeps world positions, so they stay on
            // screen where they were.
            _abilityButton = panel.transform.Find("RightContainer/AbilityButton").gameObject;
            _abilityHints = panel.AbilityHint;
            _abilityButtonParent = _abilityButton.transform.parent.GetComponent<RectTransform>();
            _aButtonLocPos = _abilityButton.transform.localPosition;
            _aHintLocPos = _abilityHints.transform.localPosition;
            _abilityHints.transform.SetParent(transform.GetComponent<RectTransform>());
            _abilityButton.transform.SetParent(transform.GetComponent<RectTransform>());
            _abilityHints.SetActive(true);
            _abilityHints.transform.Find("arrow").gameObject.SetActive(true);

            // The panel stays open until OnClickAbilityButton sees the ability panel appear.
            StartCoroutine(OnClickAbilityButton());
        }

        //CCS登场的自动化教学
        protected virtual IEnumerator CCSTutorialFlow()
        {
            // Only logic is paused while the CCS panel animation plays for 1 s.
            TimeManager.Instance.SetGameState(TimeManager.EGameState.LOGIC_PAUSE);

            Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;

            SoundManager.PlaySFX("hud_ingame_carbon", false, 0f, float.MaxValue, float.MaxValue);
            // IsCCPStart is set before the HUD animator's Play trigger fires.
            WorldManager.Instance.IsCCPStart = true;
            panel.CCS_panel.transform.GetComponent<Animator>().SetTrigger("Play");
            yield return new WaitForSeconds(1.0f);

            WorldManager.Instance.IsSequenceStart = false;
            SequenceManager.Instance.IsCcsTutorialHappened = true;
            UIManager.Instance.ShowPanel(GetPanelType(), false, false);

            //把CCS加到NewsQueue里面
            AddCCSStartToTopNews();
        }

        //灾害按钮的自动化教学
        protected virtual IEnumerator DisasterTutorialFlow()
        {
            // Same shape as CCSTutorialFlow: pause logic, play the HUD phase-change animation,
            // wait 1 s, reveal the disaster button, mark it shown and close.
            TimeManager.Instance.SetGameState(TimeManager.EGameState.LOGIC_PAUSE);

            Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            panel.PlayChangePhaseAnimation();

            yield return new WaitForSeconds(1.0f);

            panel.OnShowDisasterButton();
            WorldManager.Instance.IsSequenceStart = false;

            SequenceManager.Instance.IsDisasterButtonShow = true;
            UIManager.Instance.ShowPanel(GetPanelType(), false, false);
        }

        //能力按钮的自动化教学
        protected IEnumerator OnClickAbilityButton()
        {
            // Checks every frame until UIManager returns an ability panel.
            while (UIManager.Instance.GetPanel(UIPanelType.InGame_Ability) == null)
            {
                yield return null;
            }

            TutorialPanel.SetActive(false);
            // Parents are restored before local positions are set, because localPosition is read
            // relative to the current parent.
            _abilityHints.transform.SetParent(_abilityButtonParent, true);
            _abilityButton.transform.SetParent(_abilityButtonParent, true);
            _abilityHints.transform.FindChild("arrow").gameObject.SetActive(false);
            _abilityButton.transform.localPosition = _aButtonLocPos;
            _abilityHints.transform.localPosition = _aHintLocPos;
            SetHintLayout(false);
            UIManager.Instance.ShowPanel(GetPanelType(), false, false);
            // Leaves the game in GAME_PAUSE after this panel closes.
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
        }

        #endregion

        protected void PlayAnimation()
        {
            // Each open view restarts its animation: Play starts it and every state's time is then
            // set to 0, so a clip already running rewinds to its beginning.
            if (NewsPanel.activeSelf)
            {
                Animation animation = NewsPanel.GetComponent<Animation>();
                animation.Play();
                foreach (AnimationState ani in animation)
                {
                    ani.time = 0;
                }
            }
            if (HintPanel.activeSelf)
            {
                Animation animation = HintPanel.GetComponent<Animation>();
                animation.Play();
                foreach (AnimationState ani in animation)
                {
                    ani.time = 0;
                }
            }
        }

				protected IEnumerator PlayNextAnimation()
				{//使用背景轮播方式来移动图片
					// visibleBG records which frame slid out (1 blue, 2 red, 0 neither), so the
					// slide-in after the wait plays only if that same frame is still active.
					int visibleBG = 0;
					if (BluePanel.activeSelf)
					{
						visibleBG = 1;
						Animation animation1 = BluePanel.GetComponent<Animation>();
						animation1.Play("anim_newspane_blue_shift_out");
					}
					else if (RedPanel.activeSelf)
					{
						visibleBG = 2;
						Animation animation2 = RedPanel.GetComponent<Animation>();
						animation2.Play("anim_newspane_red_shift_out");
					}
					// Both buttons stay disabled here; SetLayout re-enables the one it shows.
					NewsButtonClose.interactable = false;
					NewsButtonNext.interactable = false;
					yield return new WaitForSeconds(0.2f);
					// Advances NewsManager to its next must-have item and reports whether one
					// remains.
					bool hasNext = NewsManager.Instance.OnUpdateMustHave();
					if (BluePanel.activeSelf)
					{
						if (visibleBG == 1)
						{
							Animation animation3 = BluePanel.GetComponent<Animation>();
							animation3.Play("anim_newspane_blue_shift_in");
						}
					}
					else if (RedPanel.activeSelf)
					{
						if (visibleBG == 2)
						{
							Animation animation4 = RedPanel.GetComponent<Animation>();
							animation4.Play("anim_newspane_red_shift_in");
						}
					}
					// With nothing left, the panel closes and, if a flow target was given, the
					// camera moves to it at the minimum size.
					if (!hasNext)
					{
						UIManager.Instance.ShowPanel(GetPanelType(), false, false);
						if (flowTransform != null)
						{
							CameraControl.Instance.SetCameraLookAt(flowTransform.position, CameraControl.Instance.MinSize, null);
						}
					}
					yield return new WaitForSeconds(0.1f);
				}

        public virtual void OnClickOk()
        {
            // Only the two sea-level tutorials use clicks to step their coroutines; every other
            // case closes via HidePanelNormally.
            switch (tutorialType)
            {
                case TutorialType.ICEMELT_GREENLAND:
                    SoundManager.PlaySFX("ui_close", false, 0f, float.MaxValue, float.MaxValue);
                    tutorialFlowStep++;
                    break;
                case TutorialType.ICELMELT_SOUTHPOLE:
                    SoundManager.PlaySFX("ui_close", false, 0f, float.MaxValue, float.MaxValue);
                    tutorialFlowStep++;
                    break;
                default:
                    HidePanelNormally();
                    break;
            }
        }

        protected void PlayOkSfx()
        {
        }

        protected void HidePanelNormally()
        {
            if (!isHintNews)
            {
                SoundManager.PlaySFX("hud_ingame_popdown", false, 0f, float.MaxValue, float.MaxValue);
            }
            else
            {
                SoundManager.PlaySFX("hud_ingame_dialogdown", false, 0f, float.MaxValue, float.MaxValue);
            }

            // Closing has three paths: more must-have news slides to the next item, a flow target
            // makes the frame fly into the news list, and otherwise the panel closes at once.
            if (NewsManager.Instance.HasMustHave())
            {
                StopCoroutine(PlayNextAnimation());
                StartCoroutine(PlayNextAnimation());
            }
            else if (flowTransform != null)
            {
                StartCoroutine(PlayHidePage(true));
            }
            else
            {
                UIManager.Instance.ShowPanel(GetPanelType(), false, false);
            }
        }

        /// <summary>
        /// hidePanel true also closes the panel and moves the camera to flowTransform, so callers
        /// passing true must have flowTransform set, as HidePanelNormally does.
        /// </summary>
        protected IEnumerator PlayHidePage(bool hidePanel = false)
        {
            NewsButtonClose.interactable = false;
            NewsButtonNext.interactable = false;

            if (hidePanel)
            {
                BG.color = new Color(0, 0, 0, 0);
            }

            if (BluePanel.activeSelf)
            {
                Animation animation = BluePanel.GetComponent<Animation>();
                animation.Play("anim_newspanel_close_blue");
            }
            else if (RedPanel.activeSelf)
            {
                Animation animation = RedPanel.GetComponent<Animation>();
                animation.Play("anim_newspanel_close");
            }
            yield return new WaitForSeconds(0.1f);
            // Local position and scale are saved before the tween so the frame can be restored
            // once hidden and reopen normally.
            Vector3 originalLoc = NewsPanel.transform.localPosition;
            Vector3 originalScale = NewsPanel.transform.localScale;

            NewsListItem newsListItem = NewsList.Instance.GetNewsListItem();
            // The target is the world position of the COP icon under the news list item returned
            // by NewsList.
            Vector3 newsLoc = newsListItem.icons.transform.FindChild("COP").position;

            iTween.MoveTo(NewsPanel.gameObject, iTween.Hash("position", newsLoc, "time", 0.4f,
                "easetype", iTween.EaseType.linear));
            // Scale drops 2.5 per second and is clamped at 0.001, which ends the loop; starting at
            // scale 1 this takes about 0.4 s, the same as the move tween.
            while (NewsPanel.transform.localScale.x > 0.001f)
            {
                float newScale = NewsPanel.transform.localScale.x;
                newScale -= 2.5f*Time.deltaTime;
                if (newScale < 0.001f)
                {
                    newScale = 0.001f;
                }
                NewsPanel.transform.localScale = new Vector3(newScale, newScale, newScale);
                yield return null;
            }
            yield return new WaitForSeconds(0.4f);
            NewsPanel.SetActive(false);
            NewsPanel.transform.localPosition = originalLoc;
            NewsPanel.transform.localScale = originalScale;

            // BG colour goes back to the saved colour before closing, undoing the transparency set
            // at the start.
            if (hidePanel)
            {
                BG.color = originalBgColor;
                UIManager.Instance.ShowPanel(GetPanelType(), false, false);
                CameraControl.Instance.SetCameraLookAt(flowTransform.position, CameraControl.Instance.MinSize, null);
            }
        }

        protected void SetHintLayout(bool hasNextButton, bool hasCloseButton = true)
        {
            // Next and Close are never both shown; with no Next button, hasCloseButton decides
            // whether Close appears.
            if (hasNextButton)
            {
                HintCloseButton.gameObject.SetActive(false);
                HintNextButton.gameObject.SetActive(true);
            }
            else
            {
                HintCloseButton.gameObject.SetActive(hasCloseButton);
                HintNextButton.gameObject.SetActive(false);
            }
        }

        #region 切换游戏的bgm

        private void ChangeBgm()
        {
            // Switching music is skipped only when the phase is unchanged and a phase change is
            // still flagged; otherwise the connection sound plays and the current phase is
            // recorded as the previous one.
            if (WorldManager.Instance.CurrentGamePhase == WorldManager.Instance.PrevGamePhase)
            {
                if (WorldManager.Instance.ChangingPhase)
                {
                    return;
                }
            }
            SoundManager.PlayConnection(UIManager.Instance.GetSoundConnection);
            WorldManager.Instance.PrevGamePhase = WorldManager.Instance.CurrentGamePhase;
        }

        #endregion
    }
}
