/*
 * Famine sequencing that keeps the base city paths and adds a helper that checks whether a city's
 * famine source block still has crops.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Manager;
using Assets.Script.Data;
using Debug = Framework.Debug;

namespace Assets.Script.Skill
{
    #region Famine Class
    public class DisasterSequenceFamine : DisasterSequenceBase
    {
		public override void TriggerDisasterInCity(DisasterBase disaster, int disasterSequenceId, BlockListStatic blockTable, DisasterSequenceInsideBlockStatic sequenceTable, GlobalTableStatic global)
        {
            base.TriggerDisasterInCity(disaster, disasterSequenceId, blockTable, sequenceTable, global);
        }

        public override void TriggerDisasterOutCity(DisasterBase disaster)
        {
            base.TriggerDisasterOutCity(disaster);
        }

        // 饥荒爆发前判断
        private bool _isCropSourceAvailable(SourceNode city)
        {
            // Only the first block row whose FamineSource equals the city's block is checked. If
            // there is no such row, the answer is false.
            List<BlockListStatic> blockFileds = StaticDataManager.Instance.Filter<BlockListStatic>(
                    obj => obj.FamineSource == city.BelongBlock);
            if (blockFileds.Count == 0)
            {
                return false;
            }

            int blockTableId = blockFileds[0].Id;
            Landscape sourceLandscape = (WorldManager.Instance.GetBlockDictionary())[blockTableId].GetLandscape();
            float cropWeight = sourceLandscape.GetLandscapeWeightByType(ELandscapeType.CROPS);
            // Any crop weight above zero counts; for example, 0.05 is enough.
            bool isFieldAvalibale = cropWeight > 0f;
            return isFieldAvalibale;
        }
    }
    #endregion
}
