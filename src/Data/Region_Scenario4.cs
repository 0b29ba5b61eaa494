/*
 * Advances one region's pollution, research awareness and CCS research points for a single update
 * in the fourth scenario, overriding the base region step. It first gathers shared inputs: the
 * sources where Leo characters stay, learnt ability modifiers, and the phase-based Leo change
 * values. One pass over the sources then sets each source's pollution, applies carbon, awareness
 * and CCS follower effects, and flags a corrupted CCS follower; a second pass sums source
 * pollution into the region total. Finally the HUD and lab CCS gains are applied, reduced when the
 * corrupted flag was set.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Manager;
using System;
using Assets.Script.SaveLoad;
using Assets.Script.Data;

namespace Assets.Script.Data
{

    /// Variable Name convensions: usually use "_"+lower case for class member variables

    public class Region_Scenario4 : Region, ISerializableData
    {

        #region Constructor, Destruction and Intialization

        public Region_Scenario4() : base() { }

        #endregion //Constructor, Destruction and Intialization

        protected override void _UpdateRegionPollutionAndAwareness()
        {
            if (GetRegionDestroyed())
            {
                return;
            }

            // Distinct source ids that host at least one Leo character; -1 means the character
            // stays at no source. Followers at these sources get a doubled effect, and corrupted
            // followers there are skipped.
            List<int> LeoStayIdInRegion = new List<int>();
            int i,j;
            for (i = 0; i < CharacterManager.Instance.LeoList.Count; i++)
            {
                j = CharacterManager.Instance.LeoList[i].StaySourceId;
                if (j != -1 && !LeoStayIdInRegion.Contains(j))
                {
                    LeoStayIdInRegion.Add(j);
                }
            }
            float leoReduce = 0;
            if (AbilityManager.Instance.LearntRumorLeoAbilities.ContainsKey(regionId))
            {
                leoReduce = AbilityManager.Instance.LearntRumorLeoAbilities[regionId].leoReduce;
            }

            float pollutionPopulationModifier = 0;
            float pollutionIncrease = 0;
            if (AbilityManager.Instance.LearntProductAbilities.ContainsKey(regionId))
            {
                LearntAbility ability = AbilityManager.Instance.LearntProductAbilities[regionId];
                pollutionPopulationModifier += ability.pollutionPopulationModifier;
                pollutionIncrease += ability.pollutionIncrease;
            }
            if (AbilityManager.Instance.LearntImpExpAbilities.ContainsKey(regionId))
            {
                LearntAbility ability = AbilityManager.Instance.LearntImpExpAbilities[regionId];
                pollutionPopulationModifier += ability.pollutionPopulationModifier;
                pollutionIncrease += ability.pollutionIncrease;
            }
            // A phase outside 0 to 3 leaves both change values as they were after the previous
            // update.
            switch (WorldManager.Instance.PM_LeoCurrentPhase)
            {
                case 0:
                    _leoPollutionChangeValue = 0;
                    _leoAwarenessChangeValue = 0;
                    break;
                case 1:
                    _leoPollutionChangeValue = globalTable.LeoDecreaseCarbonP1 - leoReduce * globalTable.LeoCarbonUiShow;
                    _leoAwarenessChangeValue = globalTable.LeoIncreaseResearchAwarenessP1 - leoReduce * globalTable.LeoAwarenessUiShow;
                    break;
                case 2:
                    _leoPollutionChangeValue = globalTable.LeoDecreaseCarbonP2 - leoReduce * globalTable.LeoCarbonUiShow;
                    _leoAwarenessChangeValue = globalTable.LeoIncreaseResearchAwarenessP2 - leoReduce * globalTable.LeoAwarenessUiShow;
                    break;
                case 3:
                    _leoPollutionChangeValue = globalTable.LeoDecreaseCarbonP3 - leoReduce * globalTable.LeoCarbonUiShow;
                    _leoAwarenessChangeValue = globalTable.LeoIncreaseResearchAwarenessP3 - leoReduce * globalTable.LeoAwarenessUiShow;
                    break;
            }

            // The cast requires the running world manager to be the scenario 4 type; otherwise it
            // throws InvalidCastException.
            WorldManager_Scenario4 wm_Sce4 = (WorldManager_Scenario4)WorldManager.Instance;
            bool corruptValue = false;

            foreach (var nowSource in sourceNodeDictionary.Values)
            {
                // Overwritten each update from health, e.g. health 50, modifier 0.2 and increase 1
                // give 11; nothing accumulates across updates.
                nowSource.PollutionPoints = nowSource.CityHealthPoint * pollutionPopulationModifier + pollutionIncrease;

                // A carbon follower registered at this source with entry 0 raises the source's
                // pollution decrease, but only while that decrease is below the source's cap.
                if (wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER].ContainsKey(nowSource.m_sourceId) && wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER][nowSource.m_sourceId] == 0 && nowSource.LeoDecreasePollutionNumber < nowSource.LeoCanDecreasePollutionPoints)
                {
                    if (LeoStayIdInRegion.Contains(nowSource.m_sourceId))
                    {
                        nowSource.LeoDecreasePollutionNumber += wm_Sce4.carbonModifier * 2;
                    }
                    else
                    {
                        nowSource.LeoDecreasePollutionNumber += wm_Sce4.carbonModifier;
                    }

                    // Clamp to the cap, e.g. cap 10, current 9 and a doubled step of 4 give 13,
                    // which is reduced to 10.
                    if (nowSource.LeoDecreasePollutionNumber > nowSource.LeoCanDecreasePollutionPoints)
                    {
                        nowSource.LeoDecreasePollutionNumber = nowSource.LeoCanDecreasePollutionPoints;
                    }
                }
                // Without a carbon follower the decrease decays at a rate that shrinks as
                // awareness rises, e.g. recover speed 4, max 100 and awareness 25 remove 3 per
                // update, and at full awareness it stops. Awareness changes made earlier in this
                // same loop already affect this rate for later sources.
                if (nowSource.LeoDecreasePollutionNumber > 0 && !wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER].ContainsKey(nowSource.m_sourceId))
                {
                    
                    nowSource.LeoDecreasePollutionNumber -= globalTable.CarbonRecoverSpeed * (MaxAwareness - _researchAwarenessPoints)/MaxAwareness;
                    if (nowSource.LeoDecreasePollutionNumber < 0)
                    {
                        nowSource.LeoDecreasePollutionNumber = 0;
                    }
                }

                // Awareness is region-wide, so each qualifying source adds its step to the one
                // region total, capped at MaxAwareness.
                if (wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER].ContainsKey(nowSource.m_sourceId) && wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER][nowSource.m_sourceId] == 0)
                {
                    if (LeoStayIdInRegion.Contains(nowSource.m_sourceId))
                    {
                        _researchAwarenessPoints += wm_Sce4.awarenessModifier * 2;
                    }
                    else
                    {
                        _researchAwarenessPoints += wm_Sce4.awarenessModifier;
                    }

                    if (_researchAwarenessPoints > MaxAwareness)
                    {
                        _researchAwarenessPoints = MaxAwareness;
                    }
                }
                else if (wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED].ContainsKey(nowSource.m_sourceId) && wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED][nowSource.m_sourceId] == 0)
                {
                    // A corrupted awareness follower lowers awareness only where no Leo character
                    // stays; the floor of 0 is applied either way.
                    if (!LeoStayIdInRegion.Contains(nowSource.m_sourceId))
                    {
                        _researchAwarenessPoints -= wm_Sce4.awarenessModifier_Bad;
                    }
                    if (_researchAwarenessPoints < 0)
                    {
                        _researchAwarenessPoints = 0;
                    }
                }
                // CCS followers act only once research has started, with points above 0, and not
                // while a sequence runs.
                if (_bioResearchPoints > 0 && wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER].ContainsKey(nowSource.m_sourceId) && wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER][nowSource.m_sourceId] == 0)
                {
                    if (!WorldManager.Instance.IsSequenceStart)
                    {
                        if (LeoStayIdInRegion.Contains(nowSource.m_sourceId))
                        {
                            _bioResearchPoints += wm_Sce4.ccsModifier * 2;
                        }
                        else
                        {
                            _bioResearchPoints += wm_Sce4.ccsModifier;
                        }
                    }
                }
                else if (_bioResearchPoints > 0 && wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED].ContainsKey(nowSource.m_sourceId) && wm_Sce4.PM_LeoFollower_List[Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED][nowSource.m_sourceId] == 0)
                {
                    if (!LeoStayIdInRegion.Contains(nowSource.m_sourceId))
                    {
                        // Only a flag: however many corrupted CCS followers qualify, the penalty
                        // is taken once after the loop.
                        corruptValue = true;
                    }
                }
            }
            // Reset before summing so the region total reflects only this update's source values.
            _pollutionPoints = 0;

            foreach (var nowSource in sourceNodeDictionary.Values)
            {
                _pollutionPoints += nowSource.PollutionPoints;
            }

            // Scales only the HUD share of CCS gain, e.g. a learnt reduce of 0.3 keeps 0.7 of it;
            // the lab share is not scaled.
            float plusLabNumber = 1f;
            if (AbilityManager.Instance.LearntAwarenessReduce.ContainsKey(regionId))
            {
                plusLabNumber = 1f - AbilityManager.Instance.LearntAwarenessReduce[regionId].researchAwarenessReduce;
                plusLabNumber = Mathf.Clamp(plusLabNumber, 0f, 1f);
            }

            float bioResearchAddPoints_HUD = 0;
            float bioResearchAddPoints_Trans = 0;
            bioResearchAddPoints_HUD = GetCCSProgressStatsForHUD() * plusLabNumber;
            bioResearchAddPoints_Trans = WorldManager.Instance.PM_CCSIncreaseFromLabs;
            // Stored for display even when no points are added below.
            ccsFromHud = bioResearchAddPoints_HUD;
            ccsFromLab = bioResearchAddPoints_Trans;
            if (_bioResearchPoints > 0)
            {
                if (!WorldManager.Instance.IsSequenceStart)
                {
                    float ccsIncrease = bioResearchAddPoints_HUD + bioResearchAddPoints_Trans;
                    if (corruptValue)
                    {
                        ccsIncrease -= wm_Sce4.ccsModifier_Bad;
                    }
                    _bioResearchPoints += ccsIncrease;
                    // The delta is the gain before the floor at 0, so a drop clamped at 0 still
                    // reports the full decrease.
                    _bioResearchDeltaPoints = ccsIncrease;
                    if (_bioResearchPoints < 0)
                    {
                        _bioResearchPoints = 0;
                    }
                }
            }
            else if (globalTable.InitialBioccs > 0 || SequenceManager.Instance.IsCcsTutorialHappened)
            {
                // With no points yet, gain starts only if the table grants initial CCS or the CCS
                // tutorial has happened; this branch applies no corruption penalty and no floor.
                if (!WorldManager.Instance.IsSequenceStart)
                {
                    _bioResearchPoints += bioResearchAddPoints_HUD;
                    _bioResearchPoints += bioResearchAddPoints_Trans;
                    _bioResearchDeltaPoints = bioResearchAddPoints_HUD + bioResearchAddPoints_Trans;
                }
            }
        }
       
        
    }

}
