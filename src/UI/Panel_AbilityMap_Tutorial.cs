/*
 * Tutorial version of the ability map that guides the player to two set abilities, 1102 for a
 * learning hint and 1301 for an awareness hint, with highlights and glows. It puts lock icons over
 * the tabs of regions not unlocked, logs tutorial steps when those abilities are clicked, and
 * turns off panel dragging. Each hint has a flag that latches true once its ability is learnt,
 * after which that hint is never shown or hidden again. highlightBuy is shared by both hints, so
 * each Hide only turns it off when the other hint is inactive. Initialize sets the highlight bar
 * fields that every Show and Hide uses, so it must run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;

using Assets.Script.Skill;
using Assets.Script.Manager;

namespace Assets.Script.UI
{
    public class Panel_AbilityMap_Tutorial : Panel_AbilityMap
    {
        public GameObject lockIconPrefab;
        public GameObject highlightBuy;
        public GameObject highlightQuit;
        public GameObject TutorialHint;
        public GameObject TutorialAwarenessHint;
        private int TutorialChoosedAbilityId_1 = 1101;
        private int TutorialChoosedAbilityId_2 = 1102;
        private int TutorialChoosedAbilityId_3 = 1301;
        /// <summary>
        /// Latches true once 1102 is learnt, either in Initialize or in HideTutorial. It stays true
        /// for the life of the panel.
        /// </summary>
        private bool ShowTutorialHintBefore = false;
        private bool ShowAwarenessTutorialHintBefore = false;
        private GameObject highlight_bar_2;
        private GameObject highlight_bar_4;

        public Panel_AbilityMap_Tutorial()
        {
        }

        public override void OnClickTab(int tabId)
        {
            base.OnClickTab(tabId);
        }
        public override void OnShowPanel()
        {
            base.OnShowPanel();
            // Clears both hints each time the panel opens, which also latches the flags if their
            // abilities were learnt meanwhile.
            HideAwarenessTutorial();
            HideTutorial();
        }
        public override void Initialize()
        {
            base.Initialize();
            // Abilities already learnt from a save or an earlier session skip their hints from the
            // start.
            if (AbilityManager.Instance.LearntAbilities.Contains(TutorialChoosedAbilityId_2))
            {
                ShowTutorialHintBefore = true;
            }
            if (AbilityManager.Instance.LearntAbilities.Contains(TutorialChoosedAbilityId_3))
            {
                ShowAwarenessTutorialHintBefore = true;
            }
            // Tab index i maps to region i + 1, for example tab 0 to region 1. The lock icon stays
            // visible only while that region is not in unlockRegions.
            for (int i = 0; i < tab_center_list.Count; i++)
            {
                Vector3 centerPos = tab_center_list[i].transform.localPosition;
                GameObject go = GameObject.Instantiate(lockIconPrefab);
                go.transform.SetParent(MainPanel.transform);
                go.transform.localPosition = centerPos;
                go.transform.localScale = Vector3.one;
                if (WorldManager.Instance.unlockRegions.Contains(i + 1))
                {
                    go.SetActive(false);
                }
                else
                {
                    go.SetActive(true);
                }
            }
            // Both flash bars must exist as "flashBar" children of bars 0 and 3. Otherwise
            // gameObject is read on null and throws.
            highlight_bar_2 = BarTransList[0].FindChild("flashBar").gameObject;
            highlight_bar_4 = BarTransList[3].FindChild("flashBar").gameObject;
        }

        public override void OnClickActiveButton()
        {
            // Logs tutorial step 211 for 1102 and step 229 for 1301, each with the number of turns
            // passed.
            if (_selectedIcon.ID == TutorialChoosedAbilityId_2) {
                Dictionary<DataTrack.EDataTrackType, System.Object> ForceEndGameData = new Dictionary<DataTrack.EDataTrackType, System.Object>();
                ForceEndGameData.Add(DataTrack.EDataTrackType.Tutorial_Step_ID, 211);
                ForceEndGameData.Add(DataTrack.EDataTrackType.gameTurnNumber, (System.Object)Manager.TimeManager.Instance.PassTurns);
                DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.tutorial, ForceEndGameData);
            } else if (_selectedIcon.ID == TutorialChoosedAbilityId_3) {
                Dictionary<DataTrack.EDataTrackType, System.Object> ForceEndGameData = new Dictionary<DataTrack.EDataTrackType, System.Object>();
                ForceEndGameData.Add(DataTrack.EDataTrackType.Tutorial_Step_ID, 229);
                ForceEndGameData.Add(DataTrack.EDataTrackType.gameTurnNumber, (System.Object)Manager.TimeManager.Instance.PassTurns);
                DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.tutorial, ForceEndGameData);
            }
            // The hints are hidden before the base click learns the ability, so the flags latch on
            // a later Hide call, such as the next selection or panel open.
            if (!ShowTutorialHintBefore)
            {
                HideTutorial();
            }
            if (!ShowAwarenessTutorialHintBefore)
            {
                HideAwarenessTutorial();
            }
            base.OnClickActiveButton();
        }

        public override void OnSelectAbility(AbilityIcon abilityIcon)
        {
            // The learning hint shows only while 1102 can actually be generated, and only this
            // hint plays a sound.
            if (!ShowTutorialHintBefore && abilityIcon.ID == TutorialChoosedAbilityId_2 && AbilityManager.Instance.CanGenerate(TutorialChoosedAbilityId_2))
            {
                SoundManager.PlaySFX("hud_ingame_hint");
                ShowTutorial();
            }
            else if (!ShowTutorialHintBefore)
            {
                HideTutorial();
            }
            if (!ShowAwarenessTutorialHintBefore && abilityIcon.ID == TutorialChoosedAbilityId_3 && AbilityManager.Instance.CanGenerate(TutorialChoosedAbilityId_3))
            {
                ShowAwarenessTutorial();
            }
            else if (!ShowAwarenessTutorialHintBefore)
            {
                HideAwarenessTutorial();
            }
            base.OnSelectAbility(abilityIcon);
        }

        private void ShowTutorial()
        {
            highlight_bar_2.SetActive(true);
            TutorialHint.SetActive(true);
            highlightBuy.SetActive(true);
        }

        public void HideTutorial()
        {
            if (AbilityManager.Instance.LearntAbilities.Contains(TutorialChoosedAbilityId_2))
            {
                ShowTutorialHintBefore = true;
            }
            TutorialHint.SetActive(false);
            highlight_bar_2.SetActive(false);
            // highlightBuy stays on while the awareness hint still needs it.
            if (!TutorialAwarenessHint.activeSelf)
            {
                highlightBuy.SetActive(false);
            }
        }

        private void ShowAwarenessTutorial()
        {
            highlightBuy.SetActive(true);
            highlight_bar_4.SetActive(true);
            TutorialAwarenessHint.SetActive(true);
        }

        public void HideAwarenessTutorial()
        {
            if (AbilityManager.Instance.LearntAbilities.Contains(TutorialChoosedAbilityId_3))
            {
                ShowAwarenessTutorialHintBefore = true;
            }
            TutorialAwarenessHint.SetActive(false);
            highlight_bar_4.SetActive(false);
            // Mirror of HideTutorial: highlightBuy stays on while the learning hint is active.
            if (!TutorialHint.activeSelf)
            {
                highlightBuy.SetActive(false);
            }
        }

        /// <summary>
        /// Replaces the base icon refresh. It shows a red glow on 1102 while it can be generated,
        /// and a blue glow on 1301 while it can be generated and CanShowAwareness is true, then
        /// refreshes every icon.
        /// </summary>
        protected override void _RefreshIconDisplay()
        {
            foreach (AbilityIcon abilityIcon in _viewDic.Values)
            {
                if (abilityIcon.ID == TutorialChoosedAbilityId_2)
                {
                    if (AbilityManager.Instance.CanGenerate(TutorialChoosedAbilityId_2))
                    {
                        // Checks activeSelf first, so SetActive is only called when the glow is
                        // actually off.
                        if (!abilityIcon.redGlow.activeSelf)
                        {
                            abilityIcon.redGlow.SetActive(true);
                        }
                    }
                    else
                    {
                        abilityIcon.redGlow.SetActive(false);
                    }
                }
                else if (abilityIcon.ID == TutorialChoosedAbilityId_3)
                {
                    if (AbilityManager.Instance.CanGenerate(TutorialChoosedAbilityId_3) && CanShowAwareness)
                    {
                        if (!abilityIcon.blueGlow.activeSelf)
                        {
                            abilityIcon.blueGlow.SetActive(true);
                        }
                    }
                    else
                    {
                        abilityIcon.blueGlow.SetActive(false);
                    }
                }
                abilityIcon.RefreshDisplay();
            }
        }

        /// <summary>
        /// Empty drag handlers keep the map background fixed during the tutorial.
        /// </summary>
        protected override void OnPanelBgOnBeginDrag(PointerEventData data)
        {
        }

        protected override void OnPanelBgOnDrag(PointerEventData data)
        {
        }

        protected override void OnPanelBgOnEndDrag(PointerEventData data)
        {
        }

        /// <summary>
        /// Puts all six tab buttons in the unselected look: selection marks hidden, text grey and
        /// shadows off.
        /// </summary>
        protected override void InitialButtonState()
        {
            FirstSelected.gameObject.SetActive(false);
            SecondSelected.gameObject.SetActive(false);
            ThirdSelected.gameObject.SetActive(false);
            FourthSelected.gameObject.SetActive(false);
            FifthSelected.gameObject.SetActive(false);
            SixthSelected.gameObject.SetActive(false);
            ButtonText_First.color = Color.grey;
            ButtonText_Second.color = Color.grey;
            ButtonText_Third.color = Color.grey;
            ButtonText_Fourth.color = Color.grey;
            ButtonText_Fifth.color = Color.grey;
            ButtonText_Sixth.color = Color.grey;
            ButtonText_First.GetComponent<Shadow>().enabled = false;
            ButtonText_Second.GetComponent<Shadow>().enabled = false;
            ButtonText_Third.GetComponent<Shadow>().enabled = false;
            ButtonText_Fourth.GetComponent<Shadow>().enabled = false;
            ButtonText_Fifth.GetComponent<Shadow>().enabled = false;
            ButtonText_Sixth.GetComponent<Shadow>().enabled = false;
        }



    }
}
