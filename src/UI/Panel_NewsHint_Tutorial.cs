/*
 * Runs scripted tutorial steps on top of the news hint panel. RealizeTutorialType chooses a branch
 * from tutorialType. The short branches append a layout id to WorldManager's tutorial order, show
 * the tutorial hint panel and hide this panel at once. The longer branches start a coroutine that
 * dims the screen, lifts HUD canvases above the dim, moves the camera and steps through localized
 * text. Those coroutines share the inherited tutorialFlowStep counter: each one resets it to 0 and
 * polls until OnClickOk increments it, so one click advances one step. Several flows save a canvas
 * sorting order or a WorldManager flag before changing it and restore it before hiding this panel.
 */
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Localization;
using Assets.Script.Skill;
using Assets.Script.Cameras;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Tutorial variant of the news hint panel. It overrides how a tutorial type is carried out and
    /// how the OK click is handled, and it reuses the base panel's BG, HintPanel, NewsPanel,
    /// TutorialPanel and text fields.
    /// </summary>
    public class Panel_NewsHint_Tutorial : Panel_NewsHint
    {
        private int _sequenceIndex = 0;

        public GameObject Phase2Panel;
        public GameObject Phase3Panel;
        /// <summary>
        /// Shown after the ability is activated in LearnAbilityTutorial, together with the ability
        /// panel's quit highlight, until the final click closes the ability map.
        /// </summary>
        public GameObject QuitAbilitPanel;
        /// <summary>
        /// Prompt shown with the ability panel's buy highlight during the step where the player
        /// confirms learning the ability.
        /// </summary>
        public GameObject ClickLearnPanel;
        /// <summary>
        /// Anchor that the tutorial box moves to when FogTutorialFlow points at the thermometer.
        /// </summary>
        public Transform temperatureTrans;
        /// <summary>
        /// Screen anchor for the tutorial box in the coin, bubble and fog flows, used together with
        /// centerMask.
        /// </summary>
        public Transform centerTrans;
        /// <summary>
        /// Shown on steps that wait for a plain confirm click, and hidden again before the flow
        /// moves on or finishes.
        /// </summary>
        public Button continueButton;
        public Button closeButton;
        /// <summary>
        /// Arrow shown while the player is pointed at the highlighted ability icon, and hidden once
        /// that selection step is done.
        /// </summary>
        public GameObject abilityArrow;
        /// <summary>
        /// Spotlight mask. Its raycastTarget is switched off while it is shown, so clicks reach the
        /// highlighted object beneath it, and switched back on when the flow ends.
        /// </summary>
        public Image centerMask;
        /// <summary>
        /// Indexed by region id to get a source node id in that region's sourceNodeDictionary.
        /// FOG_FIRST_APPEAR reads index 1, so the list needs at least two entries. FogTutorialFlow
        /// reads the index of the region of the first learnt ability.
        /// </summary>
        public List<int> FocusFogCity;

        /// <summary>
        /// Ability id whose icon LearnAbilityTutorial points at and then selects for the player.
        /// </summary>
        private int TutorialChoosedAbilityId_1 = 1101;
        private int TutorialChoosedAbilityId_2 = 1102;

        /// <summary>
        /// Target local scale for the disaster panel's CenterMask. The scale-up lerps from
        /// Vector3.one to this value, and the scale-down lerps back again.
        /// </summary>
        public Vector3 DisasterCenterMaskMaxScale = new Vector3(3f, 2.5f, 1f);
        /// <summary>
        /// Duration in seconds of each CenterMask scale tween, built up from Time.deltaTime.
        /// </summary>
        public float DisasterCenterMaskScaleTime = 0.5f;
        /// <summary>
        /// Amount of TimeManager.gameTime that must pass after the disaster is released before
        /// DisasterOperationFlow cleans up. It is compared with an integer difference, so with the
        /// default 8 the loop exits on the first frame the difference reaches 8.
        /// </summary>
        public float DisasterReleaseWaitTime = 8f;
        /// <summary>
        /// Delay in seconds of scaled time before ShowDisasterHint queues its tutorial hint layout.
        /// </summary>
        public float DisasterHintWaitTime = 3f;

        /// <summary>
        /// Entry point for a tutorial news item. Any tutorial type first shortens a visible small
        /// news popup and closes a tutorial hint that is still open. The switch then either queues
        /// a layout for the tutorial hint panel and hides this panel right away, or starts a
        /// coroutine that keeps the panel until that coroutine calls ShowPanel with false itself.
        /// </summary>
        protected override void RealizeTutorialType()
        {
            if (tutorialType != TutorialType.NONE)
            {
                Panel_NewsSmall newsPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
                if (newsPanel != null && newsPanel.gameObject.activeSelf)
                {
                    // maxLastTime is set to 0 only on a small news popup that exists and is
                    // active.
                    newsPanel.maxLastTime = 0;
                }
                //close the tutorial hint that is still shown
                Panel_TutorialHint tutorialPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_TutorialHint) as Panel_TutorialHint;
                // Only a hint whose hide animation has not played is closed here. If that hint
                // still holds UnlockNext, the pending unlock becomes one maxTutorialLayout
                // increment and the flag is cleared before OnClick, so closing the hint early
                // still advances the layout count exactly once.
                if (tutorialPanel != null  && (tutorialPanel.isHideAnimPlayed == false))
                {
                    if (tutorialPanel.UnlockNext)
                    {
                        WorldManager.Instance.maxTutorialLayout++;
                        tutorialPanel.UnlockNext = false;
                    }
                    tutorialPanel.OnClick();
                }
            }

            switch (tutorialType)
            {
                case TutorialType.LEARN_ABILITY:
                    // IsSequenceStart is raised before the coroutine starts, so it is already set
                    // on the frame this method returns.
                    WorldManager.Instance.IsSequenceStart = true;
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(LearnAbilityTutorial());
                    break;
                case TutorialType.CCS_FIRST_APPEAR:
                    WorldManager.Instance.IsSequenceStart = true;
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(CCSTutorialFlow());
                    break;
                case TutorialType.REDUCE_CCS:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    // Two layout ids are queued, but maxTutorialLayout goes up by only one here.
                    // The hint panel is given UnlockNext, which the check at the top of this
                    // method turns into a further increment if the hint is still open when the
                    // next tutorial arrives.
                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Add(5);
                    WorldManager.Instance.tutorialLayoutOrder.Add(6);
                    Panel_TutorialHint tutorialHintPnel = UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true) as Panel_TutorialHint;
                    // If the hint panel could not be shown this frame, ReduceCCSTutorial retries
                    // one frame later and sets UnlockNext then. The layout ids are already queued
                    // and are not added a second time.
                    if (tutorialHintPnel == null)
                    {
                        StartCoroutine(ReduceCCSTutorial());
                    }
                    else
                    {
                        tutorialHintPnel.UnlockNext = true;
                        UIManager.Instance.ShowPanel(GetPanelType(), false);
                    }
                    break;
                case TutorialType.COIN_FIRST_APPEAR:
                    // The coin type needs no setup here; the panel is simply hidden.
                    UIManager.Instance.ShowPanel(GetPanelType(), false);
                    break;
                case TutorialType.BUBBLE_FIRST_APPEAR:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    // Same pattern as the other short cases: raise maxTutorialLayout by one,
                    // append the layout id, show the tutorial hint panel, then hide this panel.
                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Add(2);
                    UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true);
                    UIManager.Instance.ShowPanel(GetPanelType(), false);
                    break;
                case TutorialType.MONEY_RETURN:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Add(7);
                    UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true);
                    UIManager.Instance.ShowPanel(GetPanelType(), false);
                    break;
                case TutorialType.BUBBLE_PHASE_CHANGE:
                    // Relies on WorldManager.Instance being a WorldManager_Tutorial to pop up
                    // bubbles for Phase2; the as cast yields null for any other manager type.
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                        (WorldManager.Instance as WorldManager_Tutorial).PopupBubbleOnPhaseChange(GamePhase.Phase2);
                        UIManager.Instance.ShowPanel(GetPanelType(), false);
                    break;
                case TutorialType.DISASTER_OPERATION_TUTORIAL:
                    WorldManager.Instance.IsSequenceStart = true;
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(DisasterOperationFlow());
                    break;
                case TutorialType.SHOW_DISASTER_BUTTON:
                    WorldManager.Instance.IsSequenceStart = true;
                    //background initialize
                    BG.color = new Color(0f, 0f, 0f, 0f);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(DisasterTutorialFlow());
                    break;
                case TutorialType.FOG_FIRST_APPEAR:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Add(1);
                    UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true);
                    UIManager.Instance.ShowPanel(GetPanelType(), false);
                    // Points the camera, at its minimum size, at the region 1 city whose id is
                    // FocusFogCity[1].
                    SourceNode city = WorldManager.Instance.GetRegionDictionary()[1]
                        .sourceNodeDictionary[FocusFogCity[1]];
                    CameraControl.Instance.SetCameraLookAt(city.transform.position, CameraControl.Instance.MinSize);
                    break;
                case TutorialType.ICEMELT_GREENLAND:
                    WorldManager.Instance.IsSequenceStart = true;
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(SeaLevelRising1());
                    break;
                case TutorialType.ICELMELT_SOUTHPOLE:
                    WorldManager.Instance.IsSequenceStart = true;
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(SeaLevelRising2());
                    break;
                default:
                    // Non-tutorial news plays the popup sound only when it is not a hint news
                    // item.
                    if (!isHintNews)
                    {
                        SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup");
                    }
                    break;
            }
        }

        /// <summary>
        /// Deferred form of the REDUCE_CCS branch. It waits one frame, shows the tutorial hint
        /// panel again and sets UnlockNext on it, then hides this panel.
        /// </summary>
        protected IEnumerator ReduceCCSTutorial()
        {
            yield return null;
            Panel_TutorialHint tutorialHint = UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true) as Panel_TutorialHint;
            tutorialHint.UnlockNext = true;
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Walks the player through opening the ability map, selecting the ability with id
        /// TutorialChoosedAbilityId_1, learning it and closing the map. Between its four OK-click
        /// steps it also waits for the player to open the ability panel on their own.
        /// </summary>
        protected IEnumerator LearnAbilityTutorial()
        {
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            // Waits 0.2 s and then for the HUD fade to finish before it clears IsSequenceStart and
            // shows the first hint.
            yield return new WaitForSeconds(0.2f);
            while (hud.IsFadeInOutAnimPlaying()) yield return null;
            WorldManager.Instance.IsSequenceStart = false;

            // The original canvas order is kept so it can be restored at the end, after the canvas
            // has been raised to highestOrderIndex.
            int sortingOrder = GetComponent<Canvas>().sortingOrder;
            SoundManager.PlaySFX("hud_ingame_hint");
            BG.color = originalBgColor;
            TutorialPanel.transform.position = abilityTrans.position;
            TutorialPanel.SetActive(true);

            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_050");

            // The ability button and its hint are moved under this panel's RectTransform for a
            // while, so they draw with this canvas above the dimmed background. Their parent and
            // local positions are saved first so they can be put back.
            _abilityButton = hud.transform.Find("RightContainer/AbilityButton").gameObject;
            _abilityHints = hud.AbilityHint;
            _abilityButtonParent = _abilityButton.transform.parent.GetComponent<RectTransform>();
            _aButtonLocPos = _abilityButton.transform.localPosition;
            _aHintLocPos = _abilityHints.transform.localPosition;

            _abilityHints.transform.SetParent(transform.GetComponent<RectTransform>());
            _abilityButton.transform.SetParent(transform.GetComponent<RectTransform>());

            SoundManager.PlaySFX("hud_ingame_hint");
            _abilityHints.SetActive(true);
            _abilityHints.transform.Find("arrow").gameObject.SetActive(true);

            while (UIManager.Instance.GetPanel(UIPanelType.InGame_Ability) == null) yield return null;

            // Waits for the ability panel to exist and then to be active, which follows the player
            // pressing the highlighted ability button. The panel is expected to be the tutorial
            // variant.
            Panel_AbilityMap_Tutorial abilityPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_Ability) as Panel_AbilityMap_Tutorial;
            while (!abilityPanel.gameObject.activeSelf) yield return null;
            var dict = new Dictionary<DataTrack.EDataTrackType, object>();
            BG.color = new Color(0f, 0f, 0f, 0f);
            // Once the map is open, this panel goes to highestOrderIndex so the tutorial box sits
            // above the ability map. The button and hint return to their saved parent with world
            // position kept, and then their saved local positions are applied again.
            transform.GetComponent<Canvas>().sortingOrder = highestOrderIndex;
            _abilityHints.transform.SetParent(_abilityButtonParent, true);
            _abilityButton.transform.SetParent(_abilityButtonParent, true);

            _abilityHints.transform.Find("arrow").gameObject.SetActive(false);

            _abilityButton.transform.localPosition = _aButtonLocPos;
            _abilityHints.transform.localPosition = _aHintLocPos;
            yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");
            TutorialPanel.SetActive(false);
            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_051");

            // Icon positions are read only after the ability map's opening animation ends, so the
            // tutorial box lands on the icon's final position.
            while (abilityPanel.IsAnimPlaying())
                yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");
            AbilityIcon icon = abilityPanel.OnGetAbilityIcon(TutorialChoosedAbilityId_1);
            TutorialPanel.transform.position = icon.transform.position;
            // The box is placed on the icon, then shifted 375 local units to the right so it sits
            // beside the icon instead of over it.
            TutorialPanel.transform.localPosition += Vector3.right * 375f;
            TutorialPanel.SetActive(true);

            abilityArrow.SetActive(true);

            // The bar at index 1 of BarTransList supplies the flashBar shown during the
            // explanation step, so the list needs at least two entries.
            GameObject flashBar = abilityPanel.BarTransList[1].FindChild("flashBar").gameObject;

            // Resetting the counter to 0 right before each wait means only a click made during
            // this step can advance it. The first click selects the icon for the player.
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            abilityPanel.OnSelectAbility(icon);
            SoundManager.PlaySFX("hud_ingame_hint");
            TutorialPanel.transform.position = abilityTrans.position;

            // After the box moves to abilityTrans, only its local x is forced to -150; y and z
            // keep the anchor's values.
            Vector3 tempLoc = TutorialPanel.transform.localPosition;
            tempLoc.x = -150;
            TutorialPanel.transform.localPosition = tempLoc;

            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_052");
            continueButton.gameObject.SetActive(true);

            abilityArrow.SetActive(false);

            flashBar.SetActive(true);

            yield return null;

            // The second click confirms the explanation. The flash bar and continue button are
            // then hidden, and the learn prompt appears with the buy highlight.
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");
            flashBar.SetActive(false);
            TutorialPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);

            ClickLearnPanel.SetActive(true);

            abilityPanel.highlightBuy.SetActive(true);

            // The third click counts as the learn confirmation. Tracking logs step 207 with the
            // current turn count before OnClickActiveButton is called on the ability panel.
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;
            dict = new Dictionary<DataTrack.EDataTrackType, object>();
            dict.Add(DataTrack.EDataTrackType.Tutorial_Step_ID, 207);
            dict.Add(DataTrack.EDataTrackType.gameTurnNumber, TimeManager.Instance.PassTurns);
            DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.tutorial, dict);
            SoundManager.PlaySFX("hud_ingame_hint");
            abilityPanel.OnClickActiveButton();
            ClickLearnPanel.SetActive(false);
            QuitAbilitPanel.SetActive(true);
            abilityPanel.highlightBuy.SetActive(false);
            abilityPanel.highlightQuit.SetActive(true);
            

            // The fourth click closes the ability map, removes the quit highlight, restores the
            // saved sorting order and resets the hint layout. This panel hides one frame later.
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            BG.color = originalBgColor;

            abilityPanel.highlightQuit.SetActive(false);
            abilityPanel.OnClickClose();

            GetComponent<Canvas>().sortingOrder = sortingOrder;

            SetHintLayout(false, true);

            QuitAbilitPanel.SetActive(false);

            yield return null;

            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Spotlights a coin until it is collected. After the HUD fade, logic is paused and the
        /// coin is followed until it rests. The camera then zooms to the coin and centerMask is
        /// shown with clicks passed through. The flow ends when the coin's GameObject goes
        /// inactive.
        /// </summary>
        protected IEnumerator CoinTutorialFlow(GameObject coin)
        {
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;

            while (hud.IsFadeInOutAnimPlaying()) yield return null;

            TimeManager.Instance.SetGameState(TimeManager.EGameState.LOGIC_PAUSE);

            //wait until the coin stops moving
            var lastCoinTransPos = coin.transform.position;
            yield return null;
            // The coin counts as stopped when its position is exactly the same on two frames in a
            // row; while it keeps moving, this loop keeps waiting.
            while (lastCoinTransPos != coin.transform.position)
            {
                lastCoinTransPos = coin.transform.position;

                yield return null;
            }

            CameraControl.Instance.SetCameraLookAt(coin.transform.position, CameraControl.Instance.MaxSize, null);

            while (CameraControl.Instance.IsInTutorialMoving)
                yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");

            // Logic pause is requested again after the camera move, before the spotlight is shown.
            TimeManager.Instance.SetGameState(TimeManager.EGameState.LOGIC_PAUSE);

            BG.gameObject.SetActive(false);
            centerMask.gameObject.SetActive(true);
            TutorialPanel.transform.position = centerTrans.position;
            TutorialPanel.SetActive(true);
            // Clicks pass through the mask so the player can click the coin itself.
            centerMask.raycastTarget = false;

            // The coin becoming inactive is the only way out of this wait.
            while (coin.activeSelf)
            {
                yield return null;
            }

            centerMask.gameObject.SetActive(false);
            TutorialPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);
            HintPanel.SetActive(false);
            centerMask.raycastTarget = true;
            WorldManager.Instance.IsSequenceStart = false;
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Spotlights a CO2 bubble cloud on a city. The city's billboard icon is lifted into the
        /// button container, the camera turns to the city, and the flow waits until the bubble
        /// cloud is gone before putting the icon back. The FobitDisasterButtonForTutorial value
        /// found at entry is saved and restored at the end.
        /// </summary>
        protected IEnumerator BubbleTutorialFlow(SourceNode city)
        {
            bool CO2Bubble = WorldManager.Instance.FobitDisasterButtonForTutorial;
            Panel_SourceBillboard billboardPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;

            SourceIcon sourceIcon = billboardPanel.GetSourceIcon(city.m_sourceId);

            while (hud.IsFadeInOutAnimPlaying()) yield return null;

            // Reparenting is repeated each frame until the icon's parent is seen to be the button
            // container, so the flow does not go on while the icon is still somewhere else.
            sourceIcon.transform.SetParent(billboardPanel.ButtonContainer.transform);
            yield return null;

            while (sourceIcon.transform.parent != billboardPanel.ButtonContainer.transform)
            {
                sourceIcon.transform.SetParent(billboardPanel.ButtonContainer.transform);
                yield return null;
            }

            // The city is turned to face the earth centre, and the look-at point is then set 12
            // units along its up axis. The current field of view is kept as the size.
            city.transform.LookAt(CameraControl.Instance.EarthCenterPosition);
            Vector3 cameraLookAtPosition = city.transform.position + city.transform.up * 12f;
            CameraControl.Instance.SetCameraLookAt(cameraLookAtPosition, CameraControl.Instance.targetCamera.fieldOfView);

            // Runs the game until gameTime has advanced by at least 1 and then pauses, so one step
            // of the simulation plays before the spotlight.
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            //wait for control
            var gameTimeSecond = TimeManager.Instance.gameTime;
            while (TimeManager.Instance.gameTime - gameTimeSecond < 1) yield return null;

            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);

            while (CameraControl.Instance.IsInTutorialMoving) yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");
            // The disaster button is forbidden while the bubble spotlight runs. The disaster
            // creator canvas is lifted to highestOrderIndex, and its old order is kept for the
            // end.
            WorldManager.Instance.FobitDisasterButtonForTutorial = true;
            Canvas canvas = hud.uiDisaterCreator.transform.GetComponent<Canvas>();
            int sortingOrder = canvas.sortingOrder;
            canvas.sortingOrder = highestOrderIndex;
            TimeManager.Instance.SetGameState(TimeManager.EGameState.LOGIC_PAUSE);

            BG.gameObject.SetActive(false);
            centerMask.gameObject.SetActive(true);
            TutorialPanel.transform.position = centerTrans.position;
            TutorialPanel.SetActive(true);
            centerMask.raycastTarget = false;

            while (city.CO2EffectBehaviour.CO2VFX.IsBubbleCloudOn) yield return null;

            // Reached once IsBubbleCloudOn on the city's CO2 VFX turns false. The icon then goes
            // back to the source container using the same retry-each-frame loop.
            SoundManager.PlaySFX("hud_ingame_hint");

            sourceIcon.transform.SetParent(billboardPanel.SourceContainer.transform);
            yield return null;

            while (sourceIcon.transform.parent != billboardPanel.SourceContainer.transform)
            {
                sourceIcon.transform.SetParent(billboardPanel.SourceContainer.transform);
                yield return null;
            }

            centerMask.gameObject.SetActive(false);
            TutorialPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);
            centerMask.raycastTarget = true;
            canvas.sortingOrder = sortingOrder;
            yield return null;

            // Restores the disaster-button flag saved at entry, one frame after the restored
            // sorting order takes effect.
            WorldManager.Instance.FobitDisasterButtonForTutorial = CO2Bubble;
            WorldManager.Instance.IsSequenceStart = false;
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Introduces fog and the thermometer over three clicks. First comes a spotlight on a city
        /// in the region of the first learnt ability, then the thermometer with an arrow, then the
        /// hint panel with the thermometer glowing. The thermometer canvas stays raised throughout
        /// and its order is restored at the end.
        /// </summary>
        protected IEnumerator FogTutorialFlow()
        {
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;

            // Advances gameTime by at least 1 before pausing, the same one-step run used by the
            // other flows.
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            var gameTimeSecond = TimeManager.Instance.gameTime;
            while (TimeManager.Instance.gameTime - gameTimeSecond < 1) yield return null;

            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);

            // The region comes from LearntAbilities[0], so at least one ability must already be
            // learnt. FocusFogCity is indexed by that region id.
            LearntAbility ability = AbilityManager.Instance.AbilityDictionary[AbilityManager.Instance.LearntAbilities[0]];
            SourceNode city = WorldManager.Instance.GetRegionDictionary()[ability.belongRegionId].sourceNodeDictionary[FocusFogCity[ability.belongRegionId]];
            CameraControl.Instance.SetCameraLookAt(city.transform.position, CameraControl.Instance.MaxSize);
            yield return new WaitForSeconds(0.2f);
            while (hud.IsFadeInOutAnimPlaying()) yield return null;

            while (CameraControl.Instance.IsInTutorialMoving) yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");
            TimeManager.Instance.SetGameState(TimeManager.EGameState.LOGIC_PAUSE);

            // The thermometer canvas is lifted to highestOrderIndex so it draws above the dim. Its
            // old order is restored just before the panel hides.
            Canvas Thrmnt_canvas = hud.themometerTrans.transform.GetComponent<Canvas>();
            int sortingOrder = Thrmnt_canvas.sortingOrder;
            Thrmnt_canvas.sortingOrder = highestOrderIndex;
            GameObject thermtrGlow = hud.themometerTrans.FindChild("ShinningAnim2C").gameObject;
            GameObject thermtrArrow = hud.themometerTrans.FindChild("Arrow").gameObject;
            centerMask.gameObject.SetActive(true);
            TutorialPanel.SetActive(true);
            continueButton.gameObject.SetActive(true);

            TutorialPanel.transform.position = centerTrans.position;
            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_031");

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");
            // The second step switches from the spotlight to the full dim background, with an
            // arrow on the thermometer.
            BG.color = originalBgColor;
            centerMask.gameObject.SetActive(false);
            thermtrArrow.SetActive(true);
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);

            TutorialPanel.transform.position = temperatureTrans.position;
            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_032");

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            thermtrArrow.SetActive(false);
            TutorialPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);
            HintPanel.SetActive(true);
            // The third step plays the base panel's hint animation while the thermometer glow is
            // on.
            PlayAnimation();
            thermtrGlow.SetActive(true);

            SoundManager.PlaySFX("hud_ingame_hint");
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            yield return null;

            thermtrGlow.SetActive(false);
            Thrmnt_canvas.sortingOrder = sortingOrder;

            yield return null;

            UIManager.Instance.ShowPanel(GetPanelType(), false);
            SoundManager.PlaySFX("hud_ingame_hintdown");
        }

        /// <summary>
        /// Introduces the CCS panel. It raises IsCCPStart, lifts the HUD's CCS panel canvas, hides
        /// the tutorial hint, ability and info panels, fires the CCS panel's Play trigger, and
        /// after 1.5 s shows the hint and waits for one click. Afterwards it marks
        /// IsCcsTutorialHappened, queues tutorial layout 3 and shows the tutorial hint panel.
        /// </summary>
        protected override IEnumerator CCSTutorialFlow()
        {
            SoundManager.PlaySFX("hud_ingame_carbon");
            WorldManager.Instance.IsCCPStart = true;
            int sortingOrder = GetComponent<Canvas>().sortingOrder;
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            Canvas canvas = hud.CCS_panel.transform.GetComponent<Canvas>();
            int hud_sortingOrder = canvas.sortingOrder;
            
            yield return new WaitForSeconds(0.2f);
            while (hud.IsFadeInOutAnimPlaying()) yield return null;

            // The CCS canvas is raised only after the HUD fade. Its original order was read before
            // the waits and is restored after the click.
            canvas.sortingOrder = highestOrderIndex;
            UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, false);
            UIManager.Instance.ShowPanel(UIPanelType.InGame_Ability, false);
            UIManager.Instance.ShowPanel(UIPanelType.InGame_Info, false);
            yield return null;

            hud.CCS_panel.transform.GetComponent<Animator>().SetTrigger("Play");
            
            // Gives the Play animation 1.5 s before the hint appears.
            yield return new WaitForSeconds(1.5f);
            HintPanel.SetActive(true);
            SoundManager.PlaySFX("hud_ingame_dialog");
            PlayAnimation();
            SetHintLayout(true, true);
            yield return null;

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            var dict = new Dictionary<DataTrack.EDataTrackType, object>();

            hud.CCS_arrow.SetActive(false);

            canvas.sortingOrder = hud_sortingOrder;
            yield return null;

            SequenceManager.Instance.IsCcsTutorialHappened = true;
            HintPanel.SetActive(false);
            // Same layout queueing as the short cases in RealizeTutorialType, here with layout id
            // 3.
            WorldManager.Instance.maxTutorialLayout++;
            WorldManager.Instance.tutorialLayoutOrder.Add(3);
            Panel_TutorialHint tutorialHintPnel = UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true) as Panel_TutorialHint;

            yield return null;

            BG.gameObject.SetActive(false);
            WorldManager.Instance.IsSequenceStart = false;
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Reveals the disaster button. It logs tutorial step 220, lets gameTime advance by 1, and
        /// makes the thermometer glow for 2.5 s above the dim. It then shows the news panel and
        /// afterwards the hint with text 034, each closed by one click. It ends by playing the
        /// phase-change animation, showing the disaster button, and setting both
        /// IsDisasterButtonShow and FobitDisasterButtonForTutorial.
        /// </summary>
        protected override IEnumerator DisasterTutorialFlow()
        {
            var dict = new Dictionary<DataTrack.EDataTrackType, object>();
            dict.Add(DataTrack.EDataTrackType.Tutorial_Step_ID, 220);
            dict.Add(DataTrack.EDataTrackType.gameTurnNumber, TimeManager.Instance.PassTurns);
            DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.tutorial, dict);

            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            Canvas themometerCanvas = hud.themometerTrans.transform.GetComponent<Canvas>();
            int themometerSortingOrder = themometerCanvas.sortingOrder;

            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            var gameTimeSecond = TimeManager.Instance.gameTime;
            while (TimeManager.Instance.gameTime - gameTimeSecond < 1) yield return null;

            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);

            while (hud.IsFadeInOutAnimPlaying()) yield return null;

            // Half-second pause after the fade before the dim background is restored from
            // transparent.
            yield return new WaitForSeconds(0.5f);

            BG.color = originalBgColor;
            themometerCanvas.sortingOrder = highestOrderIndex;

            GameObject thermtrGlow = hud.themometerTrans.FindChild("ShinningAnim2C").gameObject;

            thermtrGlow.SetActive(true);

            yield return new WaitForSeconds(2.5f);

            SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup");
            thermtrGlow.SetActive(false);

            // The thermometer order is restored before the news panel is shown, so the thermometer
            // is no longer lifted above this panel when the news appears.
            themometerCanvas.sortingOrder = themometerSortingOrder;

            NewsPanel.SetActive(true);
            PlayAnimation();

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            NewsPanel.SetActive(false);

            SetHintLayout(true, false);
            TextHintContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_034");
            HintPanel.SetActive(true);
            SoundManager.PlaySFX("hud_ingame_dialog");
            PlayAnimation();

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            hud.PlayChangePhaseAnimation();

            hud.OnShowDisasterButton();
            SequenceManager.Instance.IsDisasterButtonShow = true;
            // The disaster button stays forbidden after this flow. DisasterOperationFlow clears
            // the flag when it asks the player to use the button.
            WorldManager.Instance.FobitDisasterButtonForTutorial = true;

            HintPanel.SetActive(false);
            SetHintLayout(false, false);

            WorldManager.Instance.IsSequenceStart = false;
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Teaches one disaster release using TutorialDisasterBlockCandidates[0]. The player picks
        /// a disaster type and the camera moves to the target block. Two click steps scale the
        /// disaster panel's CenterMask up and back down. The flow then waits for the disaster to be
        /// released and runs the game for DisasterReleaseWaitTime. It ends by releasing the camera,
        /// clearing IsSequenceStart and resetting the creator's activeType.
        /// </summary>
        protected IEnumerator DisasterOperationFlow()
        {

            // A loop bound of 1 means only candidate index 0 is used, so the candidates list needs
            // at least one entry.
            for (int i = 0; i < 1; i++)
            {
                WorldManager.Instance.TutorialDisasterBlockId = WorldManager.Instance.TutorialDisasterBlockCandidates[i];

                Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                Canvas disasterCanavs = hud.uiDisaterCreator.transform.GetComponent<Canvas>();

                int sortingOrder = disasterCanavs.sortingOrder;
                int beforeRewardSecod;

                while (hud.IsFadeInOutAnimPlaying()) yield return null;

                disasterCanavs.sortingOrder = highestOrderIndex;

                beforeRewardSecod = TimeManager.Instance.gameTime;

                Panel_SourceBillboard billboardPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;

                SoundManager.PlaySFX("hud_ingame_hint");
                TutorialPanel.transform.position = disasterTrans.position;
                TutorialPanel.SetActive(true);
                TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_059");

                // The player may now use the disaster button; the flow waits until the creator's
                // activeType leaves NONE.
                WorldManager.Instance.FobitDisasterButtonForTutorial = false;
                hud.disaster_arrow.SetActive(true);
                
                while (hud.uiDisaterCreator.activeType == EDisasterType.NONE) yield return null;

                var dict = new Dictionary<DataTrack.EDataTrackType, object>();

                TutorialPanel.SetActive(false);
                BG.gameObject.SetActive(false);
                hud.disaster_arrow.SetActive(false);

                // A temporary GameObject turns the block position into a camera target. It is
                // turned toward the earth centre and moved 4 units along its up axis.
                // SetCameraLookAt receives the Vector3 by value, so the object can be destroyed
                // straight away.
                Block block = WorldManager.Instance.GetBlockDictionary()[
                                    WorldManager.Instance.TutorialDisasterBlockId];
                GameObject camTarget = new GameObject();
                camTarget.transform.position = block.transform.position;
                camTarget.transform.LookAt(CameraControl.Instance.EarthCenterPosition);
                camTarget.transform.position = camTarget.transform.position + camTarget.transform.up * 4f; 
                CameraControl.Instance.SetCameraLookAt(camTarget.transform.position, CameraControl.Instance.MinSize);
                Destroy(camTarget);

                while (CameraControl.Instance.IsInTutorialMoving)
                    yield return null;

                SoundManager.PlaySFX("hud_ingame_hint");
                disasterCanavs.sortingOrder = sortingOrder;
                // The disaster panel is moved under this panel's parent and drawn through the
                // popup camera, after the disaster canvas gets its saved order back.
                DisasterPanel.transform.SetParent(transform.parent);
                DisasterPanel.GetComponent<Canvas>().worldCamera = CameraControl.Instance.popupCamera;
                DisasterPanel.SetActive(true);
                DisasterPanel_0.SetActive(true);

                tutorialFlowStep = 0;
                while (tutorialFlowStep == 0) yield return null;

                DisasterPanel_0.SetActive(false);
                SoundManager.PlaySFX("hud_ingame_hint");

                // scale up
                var CenterMask = DisasterPanel.transform.Find("CenterMask") as RectTransform;
                // Scale-up tween. With the defaults, at scaledTime 0.25 the factor is 0.5 and the
                // scale is (2, 1.75, 1). The scale is set before the exit check, so the last frame
                // applies a factor of 1 or more, which Vector3.Lerp clamps to the full max scale.
                float scaledTime = 0f;
                while (true)
                {
                    CenterMask.localScale = Vector3.Lerp(Vector3.one, DisasterCenterMaskMaxScale, scaledTime / DisasterCenterMaskScaleTime);
                    if (scaledTime >= DisasterCenterMaskScaleTime) break;
                    else scaledTime += Time.deltaTime;
                    yield return null;
                }
                DisasterPanel_1.SetActive(true);

                tutorialFlowStep = 0;
                while (tutorialFlowStep == 0) yield return null;

                SoundManager.PlaySFX("hud_ingame_hint");
                DisasterPanel_1.SetActive(false);

                // scale down
                scaledTime = 0f;
                // Scale-down runs the same tween from the max scale back to one. The third
                // disaster panel then replaces the back image.
                while (true)
                {
                    CenterMask.localScale = Vector3.Lerp(DisasterCenterMaskMaxScale, Vector3.one, scaledTime / DisasterCenterMaskScaleTime);
                    if (scaledTime >= DisasterCenterMaskScaleTime) break;
                    else scaledTime += Time.deltaTime;
                    yield return null;
                }
                DisasterPanel_2.SetActive(true);
                DisasterPanel.transform.Find("BackImage").gameObject.SetActive(false);

                while (hud.uiDisaterCreator.activeType != EDisasterType.NONE) yield return null;

                // Reached once the creator's activeType is NONE again. Tracking logs step 226, and
                // ShowDisasterHint starts alongside this flow, so the tutorial hint appears
                // DisasterHintWaitTime seconds later while this flow keeps running.
                dict = new Dictionary<DataTrack.EDataTrackType, object>();
                dict.Add(DataTrack.EDataTrackType.Tutorial_Step_ID, 226);
                dict.Add(DataTrack.EDataTrackType.gameTurnNumber, TimeManager.Instance.PassTurns);
                DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.tutorial, dict);
                DisasterPanel.SetActive(false);
                StartCoroutine(ShowDisasterHint());

                SetHintLayout(false, true);

                // The game runs, and the wait is measured from this point in gameTime rather than
                // real time.
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);

                beforeRewardSecod = TimeManager.Instance.gameTime;

                disasterCanavs.sortingOrder = sortingOrder;
                yield return null;

                var DisasterPanel_2Sub = DisasterPanel.transform.FindChild("CenterMask").gameObject;
                // Exits when DisasterReleaseWaitTime of gameTime has passed. Once more than 2
                // units have passed, the CenterMask child is reactivated if it is inactive. With
                // integer game time and the default 8, reactivation happens at a difference of 3
                // and the loop exits at 8.
                while (true)
                {
                    if ((TimeManager.Instance.gameTime - beforeRewardSecod) >= DisasterReleaseWaitTime)
                        break;
                    else if (((TimeManager.Instance.gameTime - beforeRewardSecod) > 2) && (!DisasterPanel_2Sub.gameObject.activeSelf))
                        DisasterPanel_2Sub.SetActive(true);
                    yield return null;
                }
                yield return null;

                disasterCanavs.sortingOrder = sortingOrder;
                TutorialPanel.SetActive(false);
                closeButton.gameObject.SetActive(false);
                DisasterHintPanel.SetActive(true);
                hud.uiDisaterCreator.ShowHideVisualSomeElements(false);
                HintPanel.SetActive(false);
                DisasterPanel.SetActive(false);
                // The camera is released, and the flow waits for its camera operation to finish
                // before handing control back.
                CameraControl.Instance.ReleaseCamera(true, true);

                while (CameraControl.Instance.IsInCameraOperation)
                    yield return null;

                WorldManager.Instance.IsSequenceStart = false;
                // Resets the creator's activeType to NONE before this panel hides.
                hud.uiDisaterCreator.activeType = EDisasterType.NONE;
                UIManager.Instance.ShowPanel(GetPanelType(), false);
            }
        }

        /// <summary>
        /// Waits DisasterHintWaitTime seconds of scaled time, then queues tutorial layout 4 with
        /// the usual maxTutorialLayout increment and shows the tutorial hint panel.
        /// </summary>
        protected IEnumerator ShowDisasterHint()
        {
            yield return new WaitForSeconds(DisasterHintWaitTime);
            WorldManager.Instance.maxTutorialLayout++;
            WorldManager.Instance.tutorialLayoutOrder.Add(4);
            UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true);
        }

        /// <summary>
        /// Plays the first sea-level rise. It logs step 230, forbids the disaster button while it
        /// runs, and makes ShinningAnim4C glow on the thermometer for 2.5 s. It then starts the
        /// camera's sea-level sequence 1, shows news 017 with backImages[4] and waits for one
        /// click. The saved disaster-button flag is restored and ChangingPhase is cleared at the
        /// end.
        /// </summary>
        protected override IEnumerator SeaLevelRising1()
        {
            var dict = new Dictionary<DataTrack.EDataTrackType, object>();
            dict.Add(DataTrack.EDataTrackType.Tutorial_Step_ID, 230);
            dict.Add(DataTrack.EDataTrackType.gameTurnNumber, TimeManager.Instance.PassTurns);
            DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.tutorial, dict);

            // The flag value found at entry is kept and written back when the flow ends.
            bool releaseDIsasterButtonForTutorial = WorldManager.Instance.FobitDisasterButtonForTutorial;
            WorldManager.Instance.FobitDisasterButtonForTutorial = true;

            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            Panel_NewsSmall newsPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            // A visible small news popup is cut short at the start and again after the sequence,
            // each time with the popup sound.
            if (newsPanel != null && newsPanel.gameObject.activeSelf)
            {
                newsPanel.maxLastTime = 0;
                SoundManager.PlaySFX("hud_ingame_popup");
            }

            while (hud.IsFadeInOutAnimPlaying()) yield return null;

            GameObject thermtrGlow = hud.themometerTrans.FindChild("ShinningAnim4C").gameObject;
            Canvas disasterCanavs = hud.uiDisaterCreator.transform.GetComponent<Canvas>();
            int disaster_sortingOrder = disasterCanavs.sortingOrder;
            Canvas Thrmnt_canvas = hud.themometerTrans.transform.GetComponent<Canvas>();

            int sortingOrder = Thrmnt_canvas.sortingOrder;
            Thrmnt_canvas.sortingOrder = highestOrderIndex;

            thermtrGlow.SetActive(true);

            yield return new WaitForSeconds(2.5f);

            Thrmnt_canvas.sortingOrder = sortingOrder;

            BG.gameObject.SetActive(false);

            thermtrGlow.SetActive(false);

            CameraControl.Instance.StartSeaLevelRisingSequence1();

            // Waits until IsSequenceStart, which was set when this tutorial began, is cleared
            // while the camera sequence runs. It then sets the flag again, so the news step still
            // counts as a running sequence.
            while (WorldManager.Instance.IsSequenceStart)
                yield return null;

            WorldManager.Instance.IsSequenceStart = true;
            yield return null;

            if (newsPanel != null && newsPanel.gameObject.activeSelf)
            {
                newsPanel.maxLastTime = 0;
                SoundManager.PlaySFX("hud_ingame_popup");
            }

            TextNewsTitle.text = LocalizationManager.Instance.GetText("LOC_News_Title_Disaster_017");
            TextNewsContent.text = LocalizationManager.Instance.GetText("LOC_News_Content_Disaster_017_Tutorial");
            SoundManager.PlaySFX("hud_ingame_popup");
            NewsPanel.SetActive(true);
            BG.gameObject.SetActive(true);
            // backImages needs at least five entries for index 4.
            NewsEventImage.sprite = backImages[4];
            PlayAnimation();

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            SoundManager.PlaySFX("hud_ingame_popdown");
            NewsPanel.SetActive(false);
            BG.gameObject.SetActive(false);
            hud.PlayChangePhaseAnimation();

            WorldManager.Instance.FobitDisasterButtonForTutorial = releaseDIsasterButtonForTutorial;
            WorldManager.Instance.IsSequenceStart = false;
            SoundManager.PlaySFX("hud_ingame_hintdown");
            UIManager.Instance.ShowPanel(GetPanelType(), false);

            // ChangingPhase is cleared last, after this panel has been hidden.
            WorldManager.Instance.ChangingPhase = false;
        }

        /// <summary>
        /// Second sea-level rise, built like the first but with ShinningAnim6C and camera sequence
        /// 2. It is followed by news 018 and then hint 037, each taking one click. Unlike the
        /// first, it does not set IsSequenceStart again after the camera sequence, and it restores
        /// the disaster-button flag after clearing ChangingPhase.
        /// </summary>
        protected override IEnumerator SeaLevelRising2()
        {
            bool releaseDIsasterButtonForTutorial = WorldManager.Instance.FobitDisasterButtonForTutorial;
            WorldManager.Instance.FobitDisasterButtonForTutorial = true;

            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;

            yield return new WaitForSeconds(0.2f);

            while (hud.IsFadeInOutAnimPlaying()) yield return null;
            GameObject thermtrGlow = hud.themometerTrans.FindChild("ShinningAnim6C").gameObject;
            Canvas Thrmnt_canvas = hud.themometerTrans.transform.GetComponent<Canvas>();

            int sortingOrder = Thrmnt_canvas.sortingOrder;
            Thrmnt_canvas.sortingOrder = highestOrderIndex;

            thermtrGlow.SetActive(true);

            yield return new WaitForSeconds(2.5f);

            Thrmnt_canvas.sortingOrder = sortingOrder;

            BG.gameObject.SetActive(false);

            thermtrGlow.SetActive(false);

            yield return null;

            CameraControl.Instance.StartSeaLevelRisingSequence2();

            // Waits for IsSequenceStart to be cleared while camera sequence 2 runs; the small news
            // popup is checked only after that.
            while (WorldManager.Instance.IsSequenceStart)
                yield return null;

            Panel_NewsSmall newsPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            if (newsPanel != null&&  newsPanel.gameObject.activeSelf)
            {
                newsPanel.maxLastTime = 0;
            }

            TextNewsTitle.text = LocalizationManager.Instance.GetText("LOC_News_Title_Disaster_018");
            TextNewsContent.text = LocalizationManager.Instance.GetText("LOC_News_Content_Disaster_018");
            SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup");
            NewsPanel.SetActive(true);
            BG.gameObject.SetActive(true);
            // backImages needs at least seven entries for index 6.
            NewsEventImage.sprite = backImages[6];
            PlayAnimation();

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            SoundManager.PlaySFX("hud_ingame_hint");
            NewsPanel.SetActive(false);
            SetHintLayout(true, false);
            TextHintContent.text = LocalizationManager.Instance.GetText("LOC_Hint_Content_Sequence_037");
            HintPanel.SetActive(true);
            PlayAnimation();

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0) yield return null;

            HintPanel.SetActive(false);
            BG.gameObject.SetActive(false);

            // Short delay after the hint closes before the phase-change animation plays.
            yield return new WaitForSeconds(0.2f);

            hud.PlayChangePhaseAnimation();

            UIManager.Instance.ShowPanel(GetPanelType(), false);
            WorldManager.Instance.ChangingPhase = false;
            WorldManager.Instance.FobitDisasterButtonForTutorial = releaseDIsasterButtonForTutorial;
        }

        /// <summary>
        /// Shows the disaster icon transform and the flame at once, and the icon one second later.
        /// It then fades the text group in at 0.5 alpha per second, so going from 0 takes two
        /// seconds. For example, alpha 0.9 with deltaTime 0.4 becomes 1.1, is clamped to 1, and
        /// ends the loop.
        /// </summary>
        private IEnumerator ShowDisasterIcon(Transform disasterIcon, GameObject flame, GameObject icon, CanvasGroup text)
        {
            disasterIcon.gameObject.SetActive(true);
            flame.SetActive(true);
            yield return new WaitForSeconds(1f);
            icon.SetActive(true);
            while (text.alpha < 1f)
            {
                float alpha = text.alpha;
                alpha += 0.5f * Time.deltaTime;
                if (alpha > 1f) alpha = 1f;
                text.alpha = alpha;
                yield return null;
            }
        }

        /// <summary>
        /// For tutorial types whose coroutine polls tutorialFlowStep, a click only advances the
        /// step counter and leaves hiding to the coroutine. All other types hide the panel through
        /// HidePanelNormally.
        /// </summary>
        public override void OnClickOk()
        {
            switch (tutorialType)
            {
                case TutorialType.LEARN_ABILITY:
                case TutorialType.CCS_FIRST_APPEAR:
                case TutorialType.FOG_FIRST_APPEAR:
                case TutorialType.DISASTER_OPERATION_TUTORIAL:
                case TutorialType.ICEMELT_GREENLAND:
                case TutorialType.ICELMELT_SOUTHPOLE:
                case TutorialType.SHOW_DISASTER_BUTTON:
                    tutorialFlowStep++;
                    break;
                default:
                    HidePanelNormally();
                    break;
            }
        }
    }
}
