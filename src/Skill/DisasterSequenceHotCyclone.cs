/*
 * Hot cyclone sequencing. On blocks without sea it uses the base in-block logic, triggered
 * instantly with no delay. On sea blocks it picks one follow-on disaster by the same landscape
 * lookup and sends it along a stored track. The track starts from the start-point block nearest
 * the touch position and is picked at random among that block's tracks, and its block ids become
 * world positions. The chosen disaster is created at once rather than queued, and only if a track
 * is found.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Utilities;

namespace Assets.Script.Skill
{
    #region HotCyclone Class
    public class DisasterSequenceHotCyclone : DisasterSequenceBase
    {
        // function for disaster trigger in block. 
        // sequenceTable is the sequence table data struct in the battle page when determined next disaster in the block.
        // affectBlock is the block in which the disaster takes place.
        public override void TriggerDisasterInBlock(
            DisasterSequenceInsideBlockStatic sequenceTable, Block affectBlock, DisasterBase disaster, Vector3 pos
            , GlobalTableStatic global, int delay, bool isInstantTrigger = false)
        {
            var blockData = StaticDataManager.Instance.Get<BlockListStatic>(affectBlock.blockId);
            // A Sea value of exactly 0 takes the base path with the delay forced to 0 and an
            // instant trigger, replacing the caller's delay and flag.
            if (blockData.Sea == 0f)
            {
                base.TriggerDisasterInBlock(sequenceTable, affectBlock, disaster, pos, global, 0, true);
            }
            else
            {
                List<SequenceData> sequenceDatas = new List<SequenceData>();
                List<ELandscapeType> elandscapes = affectBlock.GetLandscape().GetLandscapeTypeList();
                for (int i = 0; i < elandscapes.Count; i++)
                {
                    EDisasterType disasterType = EDisasterType.NONE;
                    string proName = DisasterManager.Instance.TranslateStrToCamel(elandscapes[i].ToString());
                    int disasterIdInt = (int)(typeof(DisasterSequenceInsideBlockStatic).GetProperty(proName).GetValue(sequenceTable, null));

                    var landscapeWeight = affectBlock.GetLandscape().GetLandscapeWeightByType(elandscapes[i]);
                    float random = GetSequenceRandom(landscapeWeight);
                    disasterType = (EDisasterType)disasterIdInt;
                    // Unlike the base, city disaster types are not filtered out here, and no city
                    // trigger runs.
                    if ((disasterType != EDisasterType.NONE) && (disaster.type != disasterType))
                    {
                        // Reduction uses the global rate rather than the per-type rate; for
                        // example, 0.7 times 0.5 gives 0.35.
                        float spreadReductionFactor = global.SpreadReduce * disaster.spreadReduce;
                        int spreadRange = DisasterManager.Instance.GetDisasterSpreadRange(disasterType);
                        int disasterUniqueId = DisasterManager.Instance.GenerateDisasterUniqueId(disaster.GetInstanceID());
                        // The start is the touch position and the destination list starts empty.
                        // The list is filled once a track is found.
                        sequenceDatas.Add(
                            new SequenceData(disasterType, global.HotcycloneDelay, pos, new List<Vector3>(), random, disaster.SequenceId
                                , disasterUniqueId, affectBlock.blockId, spreadReductionFactor, spreadRange)
                        );
                    }
                }

                sequenceDatas.Sort(_sequenceComparer);
                if (sequenceDatas.Count > 0)
                {
                    // Track info is looked up by the candidate's block id, and the dictionary must
                    // contain that block.
                    var blockDisaterOrder = DisasterManager.Instance.GetDisasterTrackDictionary()[sequenceDatas[0].blockId];
                    List<Vector3> destPosList;
                    bool canFind = FindTheNearestTrack(blockDisaterOrder, pos, out destPosList);
                    if (canFind)
                    {
                        // endPosition is set to the touch position, where the path starts. If no
                        // track is found, nothing is created and TriggerInBlockDisasterType keeps
                        // its old value.
                        sequenceDatas[0].endPosition = pos;
                        sequenceDatas[0].destPositionList = new List<Vector3>(destPosList);
                        disaster.TriggerInBlockDisasterType = sequenceDatas[0].disasterType;
                        DisasterSequenceManager.Instance.CreateSequenceDisaster(sequenceDatas[0].disasterType, sequenceDatas[0]);
                    }
                }
            }
        }

        private bool FindTheNearestTrack(DisasterTrackInfo trackInfo, Vector3 touchPos, out List<Vector3> toList)
        {
            bool isFind = false;
            toList = new List<Vector3>();

            float minDis = float.PositiveInfinity;
            int disId = -1;
            // Start blocks without a start-point transform are skipped. On a tie the first block
            // met is kept, because only a strictly smaller distance replaces it.
            foreach (var blockId in trackInfo.trackBlockIds.Keys)
            {
                Transform blockTrans = null;
                bool hasGot = WorldManager.Instance.GetDisasterStartPointDic().TryGetValue(blockId, out blockTrans);
                if (hasGot)
                {
                    float dis = Vector3.Distance(blockTrans.position, touchPos);
                    if (dis < minDis)
                    {
                        minDis = dis;
                        disId = blockId;
                    }
                }
            }

            if (disId != -1)
            {
                isFind = true;

                int tracksCount = trackInfo.trackBlockIds[disId].Count;
                // With integer bounds the max is excluded, so 3 tracks give index 0, 1 or 2.
                float random = Random.Range(0, tracksCount);
                int randomInt = Mathf.FloorToInt(random);
                List<int> destBlockIds = trackInfo.trackBlockIds[disId][randomInt];
                // Each block id of the chosen track becomes that block's position, in track order.
                for (int i = 0; i < destBlockIds.Count; i++)
                {
                    int destBlockId = destBlockIds[i];
                    Block thisDestBlock = WorldManager.Instance.GetBlockDictionary()[destBlockId];
                    toList.Add(thisDestBlock.transform.position);
                }
            }

            return isFind;
        }
    }
    #endregion
}
