/*
 * Scenario-4 variant of the news hint panel that turns some tutorial types into scripted step
 * sequences instead of a plain news or hint popup. RealizeTutorialType runs when the panel opens:
 * depending on the type, it hides the hint and news sub-panels, sets WorldManager flags and starts
 * a coroutine, or just plays a popup sound. The coroutines pause on tutorialFlowStep, which
 * OnClickOk advances for the Greenland, South Pole and Leo follower types. LeoFollowerTutorialFlow
 * moves the camera and shows two text steps. It then lends the HUD ability button to this panel,
 * waits for the ability panel, points at one ability, and finally restores everything and pauses
 * the game.
 */
using System.Collections;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    public class Panel_NewsHint_Scenario4 : Panel_NewsHint
    {
        private int _sequenceIndex;

        /// <summary>
        /// Anchor the tutorial text box is moved to for the centred first step of the follower
        /// flow.
        /// </summary>
        public Transform centerTrans;
        /// <summary>
        /// Shown only during the first follower step, while the flow waits for a click.
        /// </summary>
        public Button continueButton;
        /// <summary>
        /// Shown only during the last follower step, together with abilityArrow.
        /// </summary>
        public Button closeButton;
        public GameObject abilityArrow;

        /// <summary>
        /// Second follower step, shown after the first click and hidden after the second.
        /// </summary>
        public GameObject leoFollowerPanel;
        
        /// <summary>
        /// Active for the first two follower steps only; turned off before the ability part begins.
        /// </summary>
        public Image centerMask;
        
        /// <summary>
        /// Chooses per tutorial type what opening the panel does; only the default case keeps the
        /// normal news or hint content and plays its sound.
        /// </summary>
        protected override void RealizeTutorialType()
        {
            switch (tutorialType)
            {
                case TutorialType.LEO_FOLLOWER_CREATE:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    
                    // The layout counter is raised only around this ShowPanel call and lowered
                    // right after it, so the tutorial hint panel is created while it is raised.
                    // The order list is cleared first, so it holds exactly one entry.
                    WorldManager.Instance.maxTutorialLayout++;
                    WorldManager.Instance.tutorialLayoutOrder.Clear();
                    WorldManager.Instance.tutorialLayoutOrder.Add(14);
                    var panel =
                        UIManager.Instance.ShowPanel(UIPanelType.InGame_TutorialHint, true, true) as Panel_TutorialHint;
                    WorldManager.Instance.maxTutorialLayout--;
                    // This panel is hidden at once; the tutorial hint panel shown above carries
                    // this type.
                    UIManager.Instance.ShowPanel(GetPanelType(), false, false);
                    break;
                case TutorialType.CCS_FIRST_APPEAR:
                    // The sequence flag is set before the coroutine starts, and the background is
                    // made fully transparent so only the flow's own elements show.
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
                case TutorialType.ICEMELT_GREENLAND:
                    HintPanel.SetActive(false);
                    NewsPanel.SetActive(false);
                    // Set before the sea-level coroutine starts; both ice-melt types take the same
                    // steps and differ only in which coroutine runs.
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
                    // Hint news plays the dialog sound; other news plays the big-news popup sound.
                    if (isHintNews)
                    {
                        SoundManager.PlaySFX("hud_ingame_dialog");
                    }
                    else
                    {
                        SoundManager.PlaySFXForBigNewsUp("hud_ingame_popup");
                    }

                    break;
            }
        }

        protected IEnumerator LeoFollowerTutorialFlow()
        {
            // Requires WorldManager to be the Scenario4 subclass, since the as-cast gives null
            // otherwise. The record list must also hold at least one entry, because element 0 is
            // read.
            var scenario =
                WorldManager.Instance as Assets.Script.Manager.WorldManager_Scenario4;
            
            var pmLeoId = scenario.PM_LeoFollower_RecordList[0];
            var belongRegionId = scenario.GetSourceBelongRegionId(pmLeoId);
        
            // 0 means "no matching ability" and selects the else branch at the end. The loop keeps
            // the first RUMOR_SLOWDOWN_LEO ability in the follower's region whose slowdownLeo is
            // 0, in dictionary enumeration order.
            var abilityId = 0;
            foreach ( var ability in AbilityManager.Instance.AbilityDictionary.Values )
            {
                if ( ability.skillType == SkillType.RUMOR_SLOWDOWN_LEO &&
                     ability.belongRegionId == belongRegionId &&
                     ability.slowdownLeo == 0 )
                {
                    abilityId = ability.ID;
                    break;
                }
            }

            var sourceNode = WorldManager.Instance.GetSourceNode( pmLeoId );
            // Centres the camera 13 units above the source node at minimum size.
            CameraControl.Instance.SetCameraLookAt( sourceNode.transform.position + Vector3.up * 13,
                                                    CameraControl.Instance.MinSize, null, false );

            // Saved so the canvas order raised for the ability panel can be put back before the
            // panel closes.
            int origSortingOrder = GetComponent<Canvas>().sortingOrder;
            var InGameHUDPanel = UIManager.Instance.GetPanel( UIPanelType.InGame_HUD ) as Panel_InGameHUD;
            UIManager.Instance.ShowPanel( UIPanelType.PopUp_Description, false, false );

            var newsSmall =
                UIManager.Instance.GetPanel( UIPanelType.InGame_NewsSmall ) as Panel_NewsSmall;

            if ( newsSmall != null && newsSmall.gameObject.activeSelf )
            {
                newsSmall.maxLastTime = 0;
            }

            // The text is not shown until the camera has finished its move.
            while ( CameraControl.Instance.IsInTutorialMoving )
            {
                yield return null;
            }

            BG.color = new Color( 0, 0, 0, 0 );
            centerMask.gameObject.SetActive( true );
            TutorialPanel.transform.position = centerTrans.transform.position;
            TutorialPanel.SetActive( true );

            TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Tutorial_Follower_Title");
            continueButton.gameObject.SetActive( true );

            // Each wait resets the step to 0 and spins one frame at a time until OnClickOk
            // increments it.
            tutorialFlowStep = 0;
            
            while ( tutorialFlowStep == 0 )
            {
                yield return null;
            }

            TutorialPanel.SetActive( false );
            continueButton.gameObject.SetActive( false );
            leoFollowerPanel.SetActive( true );

            tutorialFlowStep = 0;

            while ( tutorialFlowStep == 0 )
            {
                yield return null;
            }

            leoFollowerPanel.SetActive( false );
            BG.color = originalBgColor;
            centerMask.gameObject.SetActive( false );

            if ( abilityId != 0 )
            {
                WorldManager.Instance.inAbilityTutorial = true;
                // The button and its hints are moved under this panel so they draw as part of its
                // canvas. The original parent is kept so both can be returned later.
                _abilityButton = InGameHUDPanel.transform.Find( "RightContainer/AbilityButton" ).gameObject;
                _abilityHints = InGameHUDPanel.AbilityHint;
                _abilityButtonParent = _abilityButton.transform.parent.GetComponent<RectTransform>();
                _abilityHints.transform.SetParent( this.transform.GetComponent<RectTransform>() );
                _abilityButton.transform.SetParent( this.transform.GetComponent<RectTransform>() );

                _abilityHints.SetActive( true );
                _abilityHints.transform.Find( "arrow" ).gameObject.SetActive( true );

                TutorialPanel.transform.position = abilityTrans.position;
                TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Tutorial_Follower_EnterInvestmentPage");
                TutorialPanel.SetActive( true );
                
                // Cleared here, before the flow waits for the player to open the ability page.
                WorldManager.Instance.IsSequenceStart = false;

                // GetPanel gives null until the ability panel exists, so the flow first waits for
                // it to be created and then for it to become active.
                while ( UIManager.Instance.GetPanel( UIPanelType.InGame_Ability ) == null )
                {
                    yield return null;
                }

                var panel_ability =
                    UIManager.Instance.GetPanel( UIPanelType.InGame_Ability ) as Panel_AbilityMap;
                while ( !panel_ability.gameObject.activeSelf )
                {
                    yield return null;
                }

                BG.color = new Color( 0, 0, 0, 0 );
                // Lifts this canvas to highestOrderIndex so the tutorial stays above the ability
                // panel.
                GetComponent<Canvas>().sortingOrder = highestOrderIndex;

                yield return null;

                TutorialPanel.SetActive( false );
                TextTutorialContent.text = LocalizationManager.Instance.GetText("LOC_Tutorial_Follower_Investment");

                // worldPositionStays is true, so both objects keep their on-screen position when
                // handed back to the HUD.
                _abilityHints.transform.SetParent( _abilityButtonParent, true );
                _abilityButton.transform.SetParent( _abilityButtonParent, true );
                _abilityHints.transform.Find( "arrow" ).gameObject.SetActive( false );

                WorldManager.Instance.inAbilityTutorial = false;

                // Tab selection waits for the panel's opening animation plus one more frame. It
                // then waits again for the tab animation before the ability is selected.
                while ( panel_ability.IsAnimPlaying() )
                {
                    yield return null;
                }

                yield return null;

                panel_ability.OnChooseTab( belongRegionId, true );

                while ( panel_ability.IsAnimPlaying() )
                {
                    yield return null;
                }

                // The text box is placed on the selected icon and then shifted in local space, 345
                // units right and 70 up.
                var abilityIcon = panel_ability.OnSelectAbility( abilityId );
                var oriPos = abilityIcon.transform.position;
                TutorialPanel.transform.position = abilityIcon.transform.position;
                TutorialPanel.transform.localPosition =
                    TutorialPanel.transform.localPosition + Vector3.right * 345f + Vector3.up * 70;

                closeButton.gameObject.SetActive( true );
                TutorialPanel.SetActive( true );
                abilityArrow.SetActive( true );
                tutorialFlowStep = 0;

                while ( tutorialFlowStep == 0 )
                {
                    yield return null;
                }

                SoundManager.PlaySFX( "hud_ingame_dialogdown" );
                abilityArrow.SetActive( false );
                TutorialPanel.SetActive( false );

                BG.color = originalBgColor;
                closeButton.gameObject.SetActive( false );

                // Restores the saved order one frame before the panel is hidden.
                GetComponent<Canvas>().sortingOrder = origSortingOrder;
                yield return null;

                UIManager.Instance.ShowPanel( GetPanelType(), false, false );
                // The follower flow ends with the panel closed and the game paused.
                TimeManager.Instance.SetGameState( TimeManager.EGameState.GAME_PAUSE );
            }
            else
            {
                // With no matching ability, the flow clears the sequence flag and closes without
                // the ability steps.
                WorldManager.Instance.IsSequenceStart = false;
                UIManager.Instance.ShowPanel( GetPanelType(), false, false );
            }
        }

        /// <summary>
        /// For the three step-driven types, a click only advances the waiting coroutine and leaves
        /// the panel open; every other type closes it normally.
        /// </summary>
        public override void OnClickOk()
        {
            SoundManager.PlaySFX( "hud_ingame_popdown" );

            switch (tutorialType)
            {
                case TutorialType.ICEMELT_GREENLAND:
                case TutorialType.ICELMELT_SOUTHPOLE:
                case TutorialType.LEO_FOLLOWER_CREATE:
                    tutorialFlowStep++;
                    break;
                default:
                    HidePanelNormally();
                    break;
            }
        }
    }
}
