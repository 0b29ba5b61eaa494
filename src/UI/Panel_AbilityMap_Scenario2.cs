using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Skill;
namespace Assets.Script.UI
{
    /// <summary>
    /// Ability map screen for this scenario: the one action button both learns and un-learns the
    /// selected ability, and the three stat bars are read from the scenario's ability manager for
    /// the ability's disaster type.
    /// </summary>
    public class Panel_AbilityMap_Scenario2 : Panel_AbilityMap
    {
        public Panel_AbilityMap_Scenario2(){}
    
        /// <summary>
        /// Learns every ability in the initial unlock list that is not yet learnt, passing false
        /// where the click path passes true, then redraws once after the loop.
        /// </summary>
        protected override void _InitDefaultUnlockAbility()
        {
            // An empty list still refreshes the display and the button. An id missing from
            // AbilityDictionary throws before GenerateAbility is reached.
            for (int i = 0; i < initUnlockAbilityList.Count; ++i)
            {
                int unlockAbilityId = initUnlockAbilityList[i];
                LearntAbility ability = AbilityManager.Instance.AbilityDictionary[unlockAbilityId];
                if (!_HasLearnt(unlockAbilityId))
                {
                    AbilityManager.Instance.GenerateAbility(unlockAbilityId, false);
                }
            }
            _RefreshAllDisplay();
            _UpdateActiveButton();
        }

        /// <summary>
        /// The sound plays even when an animation blocks the click, so repeated clicks are heard
        /// but change nothing until the animation ends.
        /// </summary>
        public override void OnClickActiveButton()
        {
            SoundManager.PlaySFX("ui_ingame_learn");
            if (IsAnimPlaying())
            {
                return;
            }
            LearntAbility ability = AbilityManager.Instance.AbilityDictionary[_selectedIcon.ID];
            InternalSoundManager.Instance.AddSkill(ability.ID);//Add SkillSoundEffect
            // The button toggles: an unlearnt ability is generated, a learnt one is degenerated.
            if (!_HasLearnt(_selectedIcon.ID))
            {
                AbilityManager.Instance.GenerateAbility(_selectedIcon.ID, true);
            }
            else
            {
                AbilityManager.Instance.DegenerateAbility(_selectedIcon.ID);
            }
            // Only icons present in _viewDic animate; the refresh below still runs for the rest.
            if (_viewDic.ContainsKey(_selectedIcon.ID))
            {
                _viewDic[_selectedIcon.ID].PlayAbilityLearnAnim();
            }
            _RefreshAllDisplay();
            _UpdateActiveButton();
        }

        /// <summary>
        /// This scenario always opens on index 1.
        /// </summary>
        protected override int ChooseIndex()
        {
            int index = 1;
            return index;
        }

        /// <summary>
        /// Left empty, so this scenario records no last learnt ability per region.
        /// </summary>
        protected override void _InsertLastLearnAbilityByRegionId(int iconId)
        {
        }

        protected override void _SetPageDefaultInfo()
        {
            TitleText.text = LocalizationManager.Instance.GetText("LOC_Ability_Tab_Explain_Scenario3_" + currentIndex);
            DescriptionText.text = LocalizationManager.Instance.GetText("LOC_Ability_Tab_Description_Scenario3_" + currentIndex);
            PageNameText.text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_Scenario3_" + currentIndex);
            DescriptionText2.text = string.Empty;
        }

        /// <summary>
        /// With nothing selected, no bars are shown. Otherwise all three bars show the current
        /// values with no preview; tagId is not read.
        /// </summary>
        protected override void _ShowPageBars(int tagId)
        {
            if (_selectedIcon == null)
            {
                _ShowBarByIndex(null);
                return;
            }
            LearntAbility learntAbility = AbilityManager.Instance.AbilityDictionary[_selectedIcon.ID];
            var ability = Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(_selectedIcon.ID);
            {
                // The cast assumes AbilityManager.Instance is the scenario 2 manager and throws if
                // it is another type.
                float damageOffset = ((Assets.Script.Manager.AbilityManager_Scenario2)AbilityManager.Instance).GetDamageShow((EDisasterType)ability.AffectDisasterType);
                float spreadOffset = ((Assets.Script.Manager.AbilityManager_Scenario2)AbilityManager.Instance).GetSpreadShow((EDisasterType)ability.AffectDisasterType);
                float awarenessOffset = ((Assets.Script.Manager.AbilityManager_Scenario2)AbilityManager.Instance).GetAwarenessShow((EDisasterType)ability.AffectDisasterType);
                List<int> isDisplay = new List<int>();
                isDisplay.Add(0);
                isDisplay.Add(1);
                isDisplay.Add(2);
                _ShowBarByIndex(isDisplay);
                // Fill is value over AbilityMenuBarMax, e.g. 30 of 100 gives 0.3.
                BarValueList[0].fillAmount = damageOffset / WorldManager.Instance.AbilityMenuBarMax;
                BarValueList[1].fillAmount = spreadOffset / WorldManager.Instance.AbilityMenuBarMax;
                BarValueList[2].fillAmount = awarenessOffset / WorldManager.Instance.AbilityMenuBarMax;
                BarPValueList[0].fillAmount = 0f;
                BarPValueList[1].fillAmount = 0f;
                BarPValueList[2].fillAmount = 0f;
                // Index 2 is the awareness bar, greyed while the ability's region is in its
                // awareness prevent countdown.
                if (WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.belongRegionId)){_DisplayGrayAwarnessBar(true, 2, learntAbility.belongRegionId, 0);}
                else{_DisplayGrayAwarnessBar(false, 2);}
                return;
            }
        }

        /// <summary>
        /// Draws the stat bars with a preview of what learning would change, then sets the button
        /// state and exactly one warning for the selected ability.
        /// </summary>
        protected override void _UpdateActiveButton()
        {
            if (_selectedIcon == null)
            {
                ActiveButton.gameObject.SetActive(false);
                MediaWarningText.SetActive(false);
                NerfWarningText.SetActive(false);
                requirementHintText.SetActive(false);
                _ShowPageBars((int)currentIndex);
                return;
            }
            
            bool active = false;
            LearntAbility learntAbility = AbilityManager.Instance.AbilityDictionary[_selectedIcon.ID];
            var ability = Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(_selectedIcon.ID);
            // An ability that changes no stat shows no bars at all.
            if (ability.DamageShow == 0 && ability.SpreadShow == 0 && ability.AwarenessShow == 0)
            {
                _ShowBarByIndex(null);
            }
            else
            {
                float damageOffset = ((Assets.Script.Manager.AbilityManager_Scenario2)AbilityManager.Instance).GetDamageShow((EDisasterType)ability.AffectDisasterType);
                float spreadOffset = ((Assets.Script.Manager.AbilityManager_Scenario2)AbilityManager.Instance).GetSpreadShow((EDisasterType)ability.AffectDisasterType);
                float awarenessOffset = ((Assets.Script.Manager.AbilityManager_Scenario2)AbilityManager.Instance).GetAwarenessShow((EDisasterType)ability.AffectDisasterType);
                float standard = WorldManager.Instance.AbilityMenuBarMax;
                List<int> isDisplay = new List<int>();
                isDisplay.Add(0);
                isDisplay.Add(1);
                isDisplay.Add(2);
                _ShowBarByIndex(isDisplay);
                
                // Preview bars are cleared first so a previous selection's preview does not
                // remain.
                BarPValueList[0].fillAmount = 0f;
                BarPValueList[1].fillAmount = 0f;
                BarPValueList[2].fillAmount = 0f;
                
                BarValueList[0].fillAmount = damageOffset / standard;
                BarValueList[1].fillAmount = spreadOffset / standard;
                BarValueList[2].fillAmount = awarenessOffset / standard;
                if (WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.belongRegionId)){_DisplayGrayAwarnessBar(true, 2, learntAbility.belongRegionId, 0);}
                else{_DisplayGrayAwarnessBar(false, 2);}
                if(!_HasLearnt(_selectedIcon.ID))
                {
                    // Preview is current fill plus the ability's change, e.g. 0.3 + 20/100 = 0.5.
                    float damageAddOffset = (float)ability.DamageShow / standard + BarValueList[0].fillAmount;
                    // A gain puts the preview bar in front; a loss swaps them, so the preview bar
                    // keeps the old value and the main bar shrinks to the new one. A zero change
                    // leaves the preview at 0.
                    if (ability.DamageShow > 0)
                    {
                        BarPValueList[0].fillAmount = damageAddOffset;
                    }
                    else if (ability.DamageShow < 0)
                    {
                        BarPValueList[0].fillAmount = BarValueList[0].fillAmount;
                        BarValueList[0].fillAmount = damageAddOffset;
                    }
                    
                    float spreadAddOffset = (float)ability.SpreadShow / standard + BarValueList[1].fillAmount;
                    if (ability.SpreadShow > 0)
                    {
                        BarPValueList[1].fillAmount = spreadAddOffset;
                    }
                    else if (ability.SpreadShow < 0)
                    {
                        BarPValueList[1].fillAmount = BarValueList[1].fillAmount;
                        BarValueList[1].fillAmount = spreadAddOffset;
                    }

                    float awarenessAddOffset = (float)ability.AwarenessShow / standard + BarValueList[2].fillAmount;
                    if (ability.AwarenessShow > 0)
                    {
                        BarPValueList[2].fillAmount = awarenessAddOffset;
                    }
                    else if (ability.AwarenessShow < 0)
                    {
                        BarPValueList[2].fillAmount = BarValueList[2].fillAmount;
                        BarValueList[2].fillAmount = awarenessAddOffset;
                    }
                    if (WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.belongRegionId)){_DisplayGrayAwarnessBar(true, 2, learntAbility.belongRegionId, 0);}
                    else{_DisplayGrayAwarnessBar(false, 2);}
                }
            }

            // Learnt abilities check whether they may be degenerated, unlearnt ones whether they
            // may be generated.
            if (!_HasLearnt(_selectedIcon.ID))
            {
                active = AbilityManager.Instance.CanGenerate(_selectedIcon.ID);
            }
            else
            {
                active = AbilityManager.Instance.CanDegenerate(_selectedIcon.ID);
            }
            ActiveButton.interactable = active;

            UIActiveButton trueRegionActiveButton = ActiveButton as UIActiveButton;
            if (active)
            {
                trueRegionActiveButton.CostText.color = Color.white;
                trueRegionActiveButton.Text.color = Color.white;
                trueRegionActiveButton.DarkForceIcon.color = Color.white;
            }
            else
            {
                // Red is given as 256, above Color's 0 to 1 range; the GPU clamps it to full red.
                trueRegionActiveButton.CostText.color = new Color(256.0f, 0.0f, 0.0f, 0.5f);
                trueRegionActiveButton.Text.color = Color.grey;
                trueRegionActiveButton.DarkForceIcon.color = Color.grey;
            }
            if (!_HasLearnt(_selectedIcon.ID))
            {
                trueRegionActiveButton.Text.text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Btn_Learn");
            }
            else
            {
                trueRegionActiveButton.Text.text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Btn_Degenerate");
            }

            int cost = AbilityManager.Instance.GetCost(_selectedIcon.ID);
            // Cost is shown unsigned, since GetCost can be negative.
            trueRegionActiveButton.CostText.text = Mathf.Abs(cost).ToString();

            // The button is shown here, then hidden again in every branch below except the first
            // (it drops a learnt ability) and the last.
            ActiveButton.gameObject.SetActive(true);
            // The branches run in priority order: learnt, then not unlocked, then region
            // destroyed, then banned. Only the first match applies.
            if (_HasLearnt(_selectedIcon.ID))
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(true);
                requirementHintText.SetActive(false);

                MediaWarningText.SetActive(true);
                MediaWarningText.GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Already_Invested");
            }
            else if (!AbilityManager.Instance.UnlockedAbilities.Contains(_selectedIcon.ID))
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(false);
                requirementHintText.SetActive(true);
                MediaWarningText.SetActive(true);
                MediaWarningText.GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_WorldReaction_RR_News_Investment_NotUnlock");
            }
            else if (WorldManager.Instance.GetRegionDictionary().ContainsKey(ability.BelongRegion) 
                && WorldManager.Instance.GetRegionDictionary()[ability.BelongRegion].GetRegionDestroyed())
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(false);
                requirementHintText.SetActive(false);
                MediaWarningText.SetActive(false);
            }
            else if (learntAbility.IsBan)
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(false);
                requirementHintText.SetActive(false);
                MediaWarningText.SetActive(true);
                MediaWarningText.GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_WorldReaction_Invest_Ban");
            }
            else
            {
                // The hint is hidden directly after, so in this branch it always ends hidden.
                if (WorldManager.Instance.currentWorldReaction.requireAbilities.Contains(_selectedIcon.ID))
                {
                    requirementHintText.SetActive(true);
                }
                requirementHintText.SetActive(false);

                // Any price, carbon or profit modifier from the current world reaction shows the
                // nerf warning, but the price icon only appears when the cost rose above the
                // original.
                if (WorldManager.Instance.currentWorldReaction.abilityPriceModifierDic.ContainsKey(_selectedIcon.ID) ||
                    WorldManager.Instance.currentWorldReaction.abilityCarbonModifierDic.ContainsKey(_selectedIcon.ID) ||
                    WorldManager.Instance.currentWorldReaction.abilityProfitModifierDic.ContainsKey(_selectedIcon.ID))
                {
                    NerfWarningText.SetActive(true);
                    int OriginalCost = AbilityManager.Instance.GetOriginalCost(_selectedIcon.ID);
                    if (OriginalCost < cost)
                    {
                        nerf_price.SetActive(true);
                    }
                    else
                    {
                        nerf_price.SetActive(false);
                    }
                }
                else
                {
                    NerfWarningText.SetActive(false);
                    nerf_price.SetActive(false);
                }

                MediaWarningText.SetActive(false);
            }
            return;
        }
        


    }
}
