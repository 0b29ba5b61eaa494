/*
 * Pestilence sequencing with a pestilence spread effect from the object pool. When the skill map
 * does not allow spreading out of the region, city-to-city spread is limited to linked cities in
 * the disaster's own region. Otherwise the base city spread runs unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Utilities;
using Debug = Framework.Debug;

namespace Assets.Script.Skill
{
    #region Pestilence Class
    public class DisasterSequencePestilence : DisasterSequenceBase
    {
        public override void TriggerDisasterInCity(DisasterBase disaster, int disasterSequenceId, BlockListStatic blockTable, DisasterSequenceInsideBlockStatic sequenceTable, GlobalTableStatic global)
        {
            base.TriggerDisasterInCity(disaster, disasterSequenceId, blockTable, sequenceTable, global);
        }

        public override void TriggerDisasterOutCity(DisasterBase disaster)
        {
            // When spreading out of the region is allowed, the base loop can reach linked cities
            // in other regions.
            if (SkillMapManager.Instance.CanPestilenceSpreadOutRegion())
            {
                base.TriggerDisasterOutCity(disaster);
            }
            else
            {
                // Runs the same checks as the base loop, with a region filter added before the
                // destroyed, region-spread and chance checks.
                List<CityLinkTableStatic> cityLinkList = StaticDataManager.GetInstance().Filter<CityLinkTableStatic>(obj => obj.CityId == disaster.InfluencedSourceId);
                foreach (CityLinkTableStatic cityLink in cityLinkList)
                {
                    SourceNode linkedCity = WorldManager.Instance.GetSourceNode(cityLink.LinkCityId);
                    if (linkedCity == null)
                    {
                        Debug.LogWarningFormat("The linked city {0} has no 3d model", cityLink.LinkCityId);
                        continue;
                    }

                    // Compares the region of the disaster's block with the linked city's region,
                    // and a mismatch skips that link.
                    if (disaster.affectBlock.regionId != linkedCity.GetBelongRegionId())
                    {
                        continue;
                    }

                    if (linkedCity.GetIsDestroyed())
                    {
                        continue;
                    }

                    if (!DisasterSequenceManager.Instance.CheckSecondaryDisasterSpreadInRegion(disaster.type))
                    {
                        continue;
                    }

                    if (!DisasterSequenceManager.Instance.CheckSecondaryDisasterTriggerChance(disaster.type))
                    {
                        continue;
                    }

                    GenerateOutCityDisaster(linkedCity, disaster);
                }
            }
        }

        protected override VFXDisasterSpread OnCreateSpreadVFX(Vector3 startPosition, Vector3 endPosition, int leftDelayRound)
        {
            // Registered the same way as the flood effect, only with the pestilence pool type. The
            // base stores the returned object's id on the sequence entry.
            spreadVFXObj = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_SPREAD_PESTILENCE);
            VFXDisasterSpread vfxSpread = spreadVFXObj.GetComponent<VFXDisasterSpread>();

            if (vfxSpread != null)
            {
                vfxSpread.Initialize(startPosition, endPosition, leftDelayRound, 0f);
                DisasterSequenceManager.Instance.InsertSpreadVFX(spreadVFXObj.GetInstanceID(), vfxSpread);
            }
            return vfxSpread;
        }
    }
    #endregion

}
