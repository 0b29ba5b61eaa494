/*
 * Runs scenario-one tutorial steps from a news hint panel. RealizeTutorialType picks a branch by
 * tutorialType, shows or hides the hint and news sub-panels, and then either opens the tutorial
 * hint panel at once or starts a coroutine. Most coroutines use one handshake: they set
 * tutorialFlowStep to 0 and poll it each frame. OnClickOk increments it for the types it lists, so
 * each click releases exactly one wait. The flows then open the tutorial hint panel with a
 * one-entry tutorialLayoutOrder, pass false to ShowPanel for this panel's own type, and aim the
 * camera at a source node or flowTransform.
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
    public class Panel_NewsHint_Scenario1 : Panel_NewsHint
    {
        private int _sequenceIndex = 0;

        /// <summary>
        /// Anchor that the rumor flow moves TutorialPanel onto for its first text, before any
        /// ability step repositions it.
        /// </summary>
        public Transform centerTrans;
        /// <summary>
        /// Made visible only while the first rumor text is up, and hidden again after the click
        /// that releases it.
        /// </summary>
        public Button continueButton;
        /// <summary>
        /// Made visible only during the final ability-icon step of the rumor flow, then hidden
        /// before the sorting order is restored.
        /// </summary>
        public Button closeButton;
        /// <summary>
        /// Shown only while the tutorial text sits beside the selected ability icon.
        /// </summary>
        public GameObject abilityArrow;
        /// <summary>
        /// Shown between the first and second rumor clicks, after TutorialPanel and continueButton
        /// are hidden.
        /// </summary>
        public GameObject leoDefaultPanel;
        public GameObject leoLabPanel;
        /// <summary>
        /// Enabled together with leoLabPanel or the rumor texts, and disabled whenever BG gets
        /// originalBgColor back.
        /// </summary>
        public Image centerMask;

        /// <summary>
        /// Branches on tutorialType. The three Leo coroutines, GATutorialFlow and RRTutorialFlow
        /// end by aiming the camera with CameraControl.MinSize. COPTutorialFlow finishes in the
        /// same frame it starts, with no click wait.
        /// </summary>
        protected override void RealizeTutorialType()
        {
            switch (tutorialType)
            {
                case TutorialType.CCS_FIRST_APPEAR:
                    // Marks a sequence as running and sets the background to alpha 0 before the
                    // flow starts. The same pair of steps is used for SHOW_DISASTER_BUTTON.
                    WorldManager.Instance.IsSequenceStart = true;
                    BG.color = new Color(0, 0, 0, 0);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(CCSTutorialFlow());
                    break;
                case TutorialType.AUTO_DISASTER:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);

                    // maxTutorialLayout is raised only for the duration of the ShowPanel call and
                    // lowered right after, so its net value is unchanged. The order list is
                    // cleared first so that it holds a single entry.
                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Clear();
                    WorldManager.Instance.tutorialLayoutOrder.Add(8);
                    UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true);
                    WorldManager.Instance.maxTutorialLayout--;

                    // Runs after the hint panel is opened, passing false for this panel's own
                    // type. The same sequence is repeated in the LEO_BUILD_LAB and LEO_RUMOR
                    // branches below.
                    UIManager.Instance.ShowPanel(GetPanelType(), false, false);
                    break;
                case TutorialType.LEO_APPEAR:
                {
                    SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup", false);
                    HintPanel.SetActive(false);
                    if (!NewsPanel.activeSelf)
                        NewsPanel.SetActive(true);

                    // The news panel stays up until OnClickOk increments tutorialFlowStep, which
                    // releases LeoTutorialFlow's first wait.
                    StartCoroutine(LeoTutorialFlow());
                }
                    break;
                case TutorialType.LEO_BUILD_LAB:
                {
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);

                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Clear();
                    WorldManager.Instance.tutorialLayoutOrder.Add(13);
                    UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true);
                    WorldManager.Instance.maxTutorialLayout--;

                    UIManager.Instance.ShowPanel(GetPanelType(), false, false);

                    // Requires PM_GetLeoLabList to have at least one entry. Indexing [0] on an
                    // empty list throws before the camera moves.
                    int leoLabData = WorldManager.Instance.PM_GetLeoLabList()[0];
                    SourceNode go = WorldManager.Instance.GetSourceNode(leoLabData);
                    // The look-at point is lifted 13 world units above the node. For example, a
                    // node at (2, 0, 5) gives a target of (2, 13, 5).
                    CameraControl.Instance.SetCameraLookAt(go.transform.position + Vector3.up * (13), CameraControl.Instance.MinSize);
                }
                    break;
                case TutorialType.LEO_RUMOR:
                {
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);

                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Clear();
                    WorldManager.Instance.tutorialLayoutOrder.Add(12);
                    UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true);
                    WorldManager.Instance.maxTutorialLayout--;

                    UIManager.Instance.ShowPanel(GetPanelType(), false, false);

                    // Targets whichever source node Leo's StaySourceId names at this moment.
                    SourceNode go = WorldManager.Instance.GetSourceNode(CharacterManager.Instance.Leo.StaySourceId);
                    CameraControl.Instance.SetCameraLookAt(go.transform.position + Vector3.up * (13), CameraControl.Instance.MinSize);
                }
                    break;
                case TutorialType.COP_APPEAR:
                {
                    SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup", false);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    // Deactivates the BG object entirely, where other branches only change its
                    // colour.
                    BG.gameObject.SetActive(false);

                    StartCoroutine(COPTutorialFlow());
                }
                    break;
                case TutorialType.GOVERNMENT_ACTION_APPEAR:
                {
                    SoundManager.PlaySFX("hud_ingame_popup", false);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(true);

                    StartCoroutine(GATutorialFlow());
                }
                    break;
                case TutorialType.REGION_REQUIREMENT_APPEAR:
                {
                    SoundManager.PlaySFX("hud_ingame_popup", false);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(true);

                    StartCoroutine(RRTutorialFlow());
                }
                    break;
                case TutorialType.SHOW_DISASTER_BUTTON:
                    WorldManager.Instance.IsSequenceStart = true;
                    BG.color = new Color(0, 0, 0, 0);
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    StartCoroutine(DisasterTutorialFlow());
                    break;
                case TutorialType.ICEMELT_GREENLAND:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    // The flag is set before the sea-level coroutine starts, in both ice-melt
                    // branches.
                    WorldManager.Instance.FobitDisasterButtonForTutorial = true;
                    StartCoroutine(SeaLevelRising1());
                    break;
                case TutorialType.ICELMELT_SOUTHPOLE:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    WorldManager.Instance.FobitDisasterButtonForTutorial = true;
                    StartCoroutine(SeaLevelRising2());
                    break;
                default:
                    // Fallback for types with no flow of their own: hint news plays the dialog
                    // sound and other news plays the big-news popup sound.
                    if (isHintNews)
                    {
                        SoundManager.PlaySFX("hud_ingame_dialog", false);
                    }
                    else
                    {
                        SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup", false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Waits for one click, then opens the tutorial hint panel with a single order entry and
        /// sends this panel's own type to ShowPanel with false. Finally it aims the camera 13 units
        /// above Leo's current source node.
        /// </summary>
        protected IEnumerator LeoTutorialFlow()
        {
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            SoundManager.PlaySFX("hud_ingame_popdown", false);
            WorldManager.Instance.maxTutorialLayout++;
            WorldManager.Instance.tutorialLayoutOrder.Clear();
            WorldManager.Instance.tutorialLayoutOrder.Add(11);
            // The cast result is kept in a local, but nothing later in the method reads it.
            Panel_TutorialHint tutorialPanel =
                UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true) as Panel_TutorialHint;

            WorldManager.Instance.maxTutorialLayout--;

            UIManager.Instance.ShowPanel(GetPanelType(), false, false);

            SourceNode go = WorldManager.Instance.GetSourceNode(CharacterManager.Instance.Leo.StaySourceId);
            CameraControl.Instance.SetCameraLookAt(go.transform.position + Vector3.up * (13), CameraControl.Instance.MinSize);
        }

        /// <summary>
        /// Aims the camera at the first Leo lab and waits for the camera move to finish. It then
        /// shows leoLabPanel over a transparent background until one click, restores the background
        /// and clears IsSequenceStart.
        /// </summary>
        protected IEnumerator LeoLabTutorialFlow()
        {
            SourceNode go = WorldManager.Instance.GetSourceNode(WorldManager.Instance.PM_GetLeoLabList()[0]);
            CameraControl.Instance.SetCameraLookAt(go.transform.position + Vector3.up * (13), CameraControl.Instance.MinSize);

            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, false);
            Panel_NewsSmall smallNewsPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            // Skipped when the small news panel is missing or inactive; otherwise its maxLastTime
            // is set to 0.
            if (smallNewsPanel != null && smallNewsPanel.gameObject.activeSelf)
            {
                smallNewsPanel.maxLastTime = 0;
            }

            // Polls until CameraControl stops reporting IsInTutorialMoving, so the mask and panel
            // appear only after that.
            while (CameraControl.Instance.IsInTutorialMoving)
            {
                yield return null;
            }

            SoundManager.PlaySFX("hud_ingame_hint", false);

            BG.color = new Color(0, 0, 0, 0);
            centerMask.gameObject.SetActive(true);
            leoLabPanel.SetActive(true);

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            // Restores the colour saved in originalBgColor, which undoes the alpha-0 colour set
            // above.
            BG.color = originalBgColor;
            centerMask.gameObject.SetActive(false);
            leoLabPanel.SetActive(false);
            WorldManager.Instance.IsSequenceStart = false;
            UIManager.Instance.ShowPanel(GetPanelType(), false, false);
        }

        /// <summary>
        /// A multi-click Leo flow. It shows an intro text, then leoDefaultPanel, and, if a matching
        /// ability exists, walks through opening the ability map and selecting that ability. It
        /// ends by restoring parents and the sorting order and by pausing the game.
        /// </summary>
        protected IEnumerator LeoRumorTutorialFlow()
        {
            int region = WorldManager.Instance.GetSourceNode(CharacterManager.Instance.Leo.StaySourceId).GetBelongRegionId();
            int abilityId = 0;
            // Takes the first unlocked ability with skill type RUMOR_LEO whose belongRegionId
            // equals the region of Leo's source node. If no ability matches, abilityId stays 0,
            // which selects the short else branch at the end.
            foreach (int id in AbilityManager.Instance.UnlockedAbilities)
            {
                LearntAbility ability = AbilityManager.Instance.AbilityDictionary[id];
                if (ability.skillType == SkillType.RUMOR_LEO && ability.belongRegionId == region)
                {
                    abilityId = id;
                    break;
                }
            }

            SourceNode go = WorldManager.Instance.GetSourceNode(CharacterManager.Instance.Leo.StaySourceId);
            CameraControl.Instance.SetCameraLookAt(go.transform.position + Vector3.up * (13), CameraControl.Instance.MinSize);

            // Saved so that the sorting order raised inside the ability-map wait can be put back
            // once the last click arrives.
            int originSortingOrder = GetComponent<Canvas>().sortingOrder;
            Panel_InGameHUD hudPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, false);
            Panel_NewsSmall smallNewsPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            if (smallNewsPanel != null && smallNewsPanel.gameObject.activeSelf)
            {
                smallNewsPanel.maxLastTime = 0;
            }

            while (CameraControl.Instance.IsInTutorialMoving)
            {
                yield return null;
            }

            SoundManager.PlaySFX("hud_ingame_hint", false);

            //Freeze Screen
            BG.color = new Color(0, 0, 0, 0);
            centerMask.gameObject.SetActive(true);
            TutorialPanel.transform.position = centerTrans.transform.position;
            TutorialPanel.SetActive(true);
            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Leo_Appear_Tutorial_1");
            continueButton.gameObject.SetActive(true);

            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            SoundManager.PlaySFX("hud_ingame_hint", false);
            TutorialPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);

            // Second click gate: leoDefaultPanel stays up until tutorialFlowStep is incremented
            // again.
            leoDefaultPanel.SetActive(true);
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            leoDefaultPanel.SetActive(false);
            BG.color = originalBgColor;
            centerMask.gameObject.SetActive(false);

            if (abilityId != 0)
            {
                WorldManager.Instance.inAbilityTutorial = true;
                // Requires the HUD panel to have a child at RightContainer/AbilityButton. hudPanel
                // was fetched earlier and is not checked for null here.
                _abilityButton = hudPanel.transform.Find("RightContainer/AbilityButton").gameObject;
                _abilityHints = hudPanel.AbilityHint;
                // The original parent is remembered so that both objects can be moved back under
                // it later.
                _abilityButtonParent = _abilityButton.transform.parent.GetComponent<RectTransform>();

                //對話框在最上層
                _abilityHints.transform.SetParent((RectTransform)transform.transform);
                _abilityButton.transform.SetParent((RectTransform)transform.transform);
                SoundManager.PlaySFX("hud_ingame_hint", false);
                _abilityHints.SetActive(true);
                _abilityHints.transform.Find("arrow").gameObject.SetActive(true);

                TutorialPanel.transform.position = abilityTrans.position;
                TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Leo_Appear_Tutorial_3");
                TutorialPanel.SetActive(true);
                // IsSequenceStart is cleared before the waits that follow. The first wait polls
                // until GetPanel returns an InGame_Ability panel, and the second polls until that
                // panel is active.
                WorldManager.Instance.IsSequenceStart = false;
                while (UIManager.Instance.GetPanel(UIPanelType.InGame_Ability) == null)
                {
                    yield return null;
                }

                Panel_AbilityMap panelAbilityMap = UIManager.Instance.GetPanel(UIPanelType.InGame_Ability) as Panel_AbilityMap;
                while (!panelAbilityMap.gameObject.activeSelf)
                {
                    BG.color = new Color(0, 0, 0, 0);
                    // Reapplied on every frame of the wait, along with the transparent background,
                    // until the ability map becomes active.
                    GetComponent<Canvas>().sortingOrder = highestOrderIndex;

                    yield return null;
                }

                TutorialPanel.SetActive(false);
                TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Leo_Appear_Tutorial_4");
                // worldPositionStays is true, so both objects keep their on-screen position when
                // returned to the saved parent.
                _abilityHints.transform.SetParent(_abilityButtonParent, true);
                _abilityButton.transform.SetParent(_abilityButtonParent, true);
                _abilityHints.transform.Find("arrow").gameObject.SetActive(false);

                WorldManager.Instance.inAbilityTutorial = false;

                while (panelAbilityMap.IsAnimPlaying())
                {
                    yield return null;
                }

                // The tab switch and the selection each happen only after IsAnimPlaying reports
                // false, so neither starts while an animation is playing.
                panelAbilityMap.OnChooseTab(region);

                while (panelAbilityMap.IsAnimPlaying())
                {
                    yield return null;
                }

                AbilityIcon icon = panelAbilityMap.OnSelectAbility(abilityId);
                Vector3 originalPos = icon.transform.position;

                SoundManager.PlaySFX("hud_ingame_hint", false);
                TutorialPanel.transform.position = icon.transform.position;
                // After TutorialPanel is snapped to the icon's world position, it is shifted (345,
                // 70, 0) in its local space. For example, a local position of (100, 0, 0) becomes
                // (445, 70, 0).
                TutorialPanel.transform.localPosition = TutorialPanel.transform.localPosition + new Vector3(345, 70, 0);
                closeButton.gameObject.SetActive(true);
                TutorialPanel.SetActive(true);
                abilityArrow.SetActive(true);

                tutorialFlowStep = 0;
                while (tutorialFlowStep == 0)
                {
                    yield return null;
                }

                abilityArrow.SetActive(false);
                TutorialPanel.SetActive(false);
                BG.color = originalBgColor;
                closeButton.gameObject.SetActive(false);
                // Put back only after the final click, matching the value saved at the start of
                // the coroutine.
                GetComponent<Canvas>().sortingOrder = originSortingOrder;

                // Unity's Vector3 inequality is approximate, so this loop ends once the icon is
                // within a tiny distance of the position recorded right after selection.
                while (icon.transform.position != originalPos) //等Icon歸位
                {
                    yield return null;
                }

                UIManager.Instance.ShowPanel(GetPanelType(), false, false);
                // The game is paused only on the path where an ability was found. The else branch
                // only clears IsSequenceStart and sends this panel's type to ShowPanel with false.
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
            }
            else
            {
                WorldManager.Instance.IsSequenceStart = false;
                UIManager.Instance.ShowPanel(GetPanelType(), false, false);
            }
        }

        /// <summary>
        /// Works out a camera target near flowTransform, opens the tutorial hint panel with one
        /// order entry, and aims the camera. All of this happens in a single frame, since the
        /// coroutine ends with yield break.
        /// </summary>
        protected IEnumerator COPTutorialFlow()
        {
            float cameraHeight = -5.5f;
            float cameraLookAtHeight = 5.3f;

            // Stops at the first COP_VOTE reaction found. The offsets are assigned only when Leo's
            // StaySourceId equals that reaction's holdCityId.
            for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; ++i)
            {
                WorldReactionData data = WorldManager.Instance.activeReactionList[i];
                if (data.type == WorldReactionType.COP_VOTE)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId == data.holdCityId)
                    {
                        cameraHeight = -5.5f;
                        cameraLookAtHeight = 5.3f;
                    }

                    break;
                }
            }

            // A temporary object is placed at flowTransform, turned to face the earth centre, and
            // moved cameraHeight along its own x axis. With -5.5 it moves 5.5 units toward its
            // local left.
            GameObject go = new GameObject();
            go.transform.position = flowTransform.position;
            go.transform.LookAt(CameraControl.Instance.EarthCenterPosition);
            go.transform.Translate(new Vector3(cameraHeight, 0, 0), Space.Self);

            WorldManager.Instance.maxTutorialLayout++;
            WorldManager.Instance.tutorialLayoutOrder.Clear();
            WorldManager.Instance.tutorialLayoutOrder.Add(15);
            Panel_TutorialHint tutorialPanel =
                UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true) as Panel_TutorialHint;
            WorldManager.Instance.maxTutorialLayout--;

            UIManager.Instance.ShowPanel(GetPanelType(), false, false);

            CameraControl.Instance.SetCameraLookAt(go.transform.position + Vector3.up * cameraLookAtHeight, CameraControl.Instance.MinSize);
            // The temporary object is destroyed only after the look-at point has been computed.
            // The final target is its position plus 5.3 world units up.
            Destroy(go.gameObject);
            yield break;
        }

        /// <summary>
        /// Waits for one click, then opens the tutorial hint panel with a single order entry. It
        /// sends this panel's type to ShowPanel with false and aims the camera 5.5 units above
        /// flowTransform.
        /// </summary>
        protected IEnumerator GATutorialFlow()
        {
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            SoundManager.PlaySFX("hud_ingame_popdown", false);
            WorldManager.Instance.maxTutorialLayout++;
            WorldManager.Instance.tutorialLayoutOrder.Clear();
            WorldManager.Instance.tutorialLayoutOrder.Add(10);
            Panel_TutorialHint tutorialPanel =
                UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true) as Panel_TutorialHint;
            WorldManager.Instance.maxTutorialLayout--;

            UIManager.Instance.ShowPanel(GetPanelType(), false, false);

            CameraControl.Instance.SetCameraLookAt(flowTransform.position + Vector3.up * 5.5f, CameraControl.Instance.MinSize);
        }

        /// <summary>
        /// Has the same shape as GATutorialFlow but uses a different single order entry. The camera
        /// target is flowTransform lifted 5.5 units, e.g. (0, 1, 0) becomes (0, 6.5, 0).
        /// </summary>
        protected IEnumerator RRTutorialFlow()
        {
            tutorialFlowStep = 0;
            while (tutorialFlowStep == 0)
            {
                yield return null;
            }

            SoundManager.PlaySFX("hud_ingame_popdown", false);
            WorldManager.Instance.maxTutorialLayout++;
            WorldManager.Instance.tutorialLayoutOrder.Clear();
            WorldManager.Instance.tutorialLayoutOrder.Add(9);
            Panel_TutorialHint tutorialPanel =
                UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true) as Panel_TutorialHint;
            WorldManager.Instance.maxTutorialLayout--;

            UIManager.Instance.ShowPanel(GetPanelType(), false, false);

            CameraControl.Instance.SetCameraLookAt(flowTransform.position + Vector3.up * 5.5f, CameraControl.Instance.MinSize);
        }

        /// <summary>
        /// For the listed types, a click plays the click sound and only advances tutorialFlowStep,
        /// which lets a waiting coroutine continue. SHOW_DISASTER_BUTTON and every unlisted type
        /// call HidePanelNormally instead.
        /// </summary>
        public override void OnClickOk()
        {
            switch (tutorialType)
            {
                case TutorialType.ICEMELT_GREENLAND:
                case TutorialType.ICELMELT_SOUTHPOLE:
                case TutorialType.COP_APPEAR:
                case TutorialType.GOVERNMENT_ACTION_APPEAR:
                case TutorialType.REGION_REQUIREMENT_APPEAR:
                case TutorialType.LEO_APPEAR:
                case TutorialType.LEO_RUMOR:
                case TutorialType.LEO_BUILD_LAB:
                    SoundManager.PlaySFX("ui_general_click", false);
                    ++tutorialFlowStep;
                    break;
                case TutorialType.SHOW_DISASTER_BUTTON:
                default:
                    HidePanelNormally();
                    break;
            }
        }
    }
}
