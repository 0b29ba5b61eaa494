/*
 * Decides which follow-on disasters an active disaster sets off and queues them with the sequence
 * manager. Inside a block, each landscape type is mapped through a row of the sequence table to a
 * candidate disaster type. Candidates are weighted by landscape weight times a random factor and
 * sorted, and only the first is queued or created. Out of a block, the same lookup runs on each
 * neighbour, and every candidate that passes the spread threshold is queued with one less spread
 * range and an optional spread VFX. City disaster types take a separate path through linked
 * cities, and subclasses override the VFX hook and single trigger steps.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Utilities;

namespace Assets.Script.Skill
{
    #region SequenceBase Class

    /// <summary>
    /// Each disaster type has a subclass that reuses this logic. The base spread VFX hook returns
    /// null, so only subclasses that override it show a spread effect and set spreadVFXId on their
    /// entries.
    /// </summary>
    public class DisasterSequenceBase : MonoBehaviour
    {
        // game object for spread vfx.
        protected GameObject spreadVFXObj;

        // comparer for sequence data.
        protected SequenceComparer _sequenceComparer = new SequenceComparer();

		// MonoBehaviour, called at first frame
		void Start() { }

		// MonoBehaviour, called every frame
		void Update() { }

		#region Base virtual interface
		// function for disaster trigger in block. 
		// sequenceTable is the sequence table data struct in the battle page when determined next disaster in the block.
		// affectBlock is the block in which the disaster takes place.
		public virtual void TriggerDisasterInBlock(DisasterSequenceInsideBlockStatic sequenceTable, Block affectBlock, DisasterBase disaster, Vector3 pos, GlobalTableStatic global, int triggerDelay, bool isInstantTrigger=false)
		{
			// Collects at most one candidate per landscape type in the block, and only the first
			// after sorting is used.
			List<SequenceData> sequenceDatas = new List<SequenceData>();

            //Check whether disaster occurs in the city
            BlockListStatic battleTable = StaticDataManager.Instance.Get<BlockListStatic>(affectBlock.blockId);
            // A city block also runs the city path. This does not stop the landscape loop below,
            // so one call can produce both a city disaster and a landscape disaster.
            if (battleTable.CityId > 0)
            {
                TriggerDisasterInCity(disaster, disaster.SequenceId, battleTable, sequenceTable, global);
            }

            List<ELandscapeType> elandscapes = affectBlock.GetLandscape().GetLandscapeTypeList();
            for (int i = 0; i < elandscapes.Count; i++)
            {
                EDisasterType disasterType = EDisasterType.NONE;
                string proName = DisasterManager.Instance.TranslateStrToCamel(elandscapes[i].ToString());
                // Each landscape enum name becomes a property name of the table row and is read by
                // reflection. The row type needs a matching int property for every landscape type:
                // GetProperty returns null for a missing name, and the unboxing cast needs an int.
                int disasterIdInt = (int)(typeof(DisasterSequenceInsideBlockStatic).GetProperty(proName).GetValue(sequenceTable, null));
                float landscapeWeight = affectBlock.GetLandscape().GetLandscapeWeightByType(elandscapes[i]);
                // Candidate weight is the landscape's share times a random factor from the global
                // table, so the same block can rank its candidates differently on different calls.
                float random = GetSequenceRandom(landscapeWeight);

                disasterType = (EDisasterType)disasterIdInt;
                // Skips empty table cells, a repeat of the source disaster's own type, and city
                // disaster types, which the city path handles.
                if ((disasterType != EDisasterType.NONE) && (disaster.type != disasterType) 
                    && (!DisasterSequenceManager.Instance.IsCityDisaster(disasterType)))
                {
                    float spreadR = DisasterManager.Instance.GetDisasterSpreadReduce(disasterType);
                    // Reduction compounds along a chain: a type factor of 0.8 on a disaster
                    // already at 0.5 gives 0.4 for the new one.
                    float spreadReductionFactor = spreadR * disaster.spreadReduce;

                    int spreadRange = 0;

                    // A HOTAIR source gives the new disaster the configured range of the new type.
                    // Any other source passes its own range on unchanged.
                    if (disaster.type == EDisasterType.HOTAIR)
                    {
                        spreadRange = DisasterManager.Instance.GetDisasterSpreadRange(disasterType);
                    }
                    else
                    {
                        spreadRange = disaster.spreadRange;
                    }

                    // Each candidate gets a fresh unique id derived from the source's instance id.
                    // Out-of-block spread does not do this; it reuses the source's UniqueId.
                    int disasterUniqueId = DisasterManager.Instance.GenerateDisasterUniqueId(disaster.GetInstanceID());
                    sequenceDatas.Add(
                        new SequenceData(disasterType, triggerDelay, disaster.affectBlock.transform.position
                            , pos, random, disaster.SequenceId, disasterUniqueId, affectBlock.blockId
                            , spreadReductionFactor, spreadRange
                        )
                    );
                }
            }

            // The order comes from SequenceComparer and only index 0 is kept. An empty list leaves
            // the source's TriggerInBlockDisasterType untouched.
            sequenceDatas.Sort(_sequenceComparer);
            if (sequenceDatas.Count > 0)
            {
                disaster.TriggerInBlockDisasterType = sequenceDatas[0].disasterType;
                // An instant trigger creates the disaster now and ignores triggerDelay. Otherwise
                // the entry waits in the queue under its new unique id.
                if (isInstantTrigger)
                {
                    DisasterSequenceManager.Instance.CreateSequenceDisaster(sequenceDatas[0].disasterType, sequenceDatas[0]);
                }
                else
                {
                    DisasterSequenceManager.Instance.InsertInDisasterSequence(sequenceDatas[0].disasterUniqueId, sequenceDatas[0]);
                }
            }
        }

        // function for disaster trigger out block. 
        // sequenceTable is the sequence table data struct in the battle page when determined next disaster out of the block.
        // affectBlock is the block from which the disaster spreads out.
        public virtual void TriggerDisasterOutBlock(DisasterSequenceStatic sequenceTable, Block affectBlock, DisasterBase disaster, GlobalTableStatic global)
        {
            // Range counts down by one per hop, so a range of 3 spreads as 2, then 1, then 0, and
            // a disaster at 0 stops here. This check also guards the city path below.
            if (disaster.spreadRange < 1)
            {
                return;
            }

			// City disaster types spread between linked cities instead of to neighbouring blocks.
			if (DisasterSequenceManager.Instance.IsCityDisaster(disaster.type))
			{
                TriggerDisasterOutCity(disaster);
				return;
			}

            List<SequenceData> sequenceDatas = new List<SequenceData>();
            
            // Get all related blocks's ids
            List<int> NeighbourBlockIds = affectBlock.GetNeighbourBlockIdList();

            // check the neighbour blocks for disaster triggers
            for (int i = 0; i < NeighbourBlockIds.Count; i++)
			{
                // The neighbour list can include the block itself, which is skipped.
                if (NeighbourBlockIds[i] == affectBlock.blockId)
                {
                    continue;
                }

                Block targetBlock = null;
                // A missing block id is logged and skipped, and the loop goes on.
                bool hasGotBlock = WorldManager.Instance.GetBlockDictionary().TryGetValue(NeighbourBlockIds[i], out targetBlock);
                if (hasGotBlock)
                {
                    List<ELandscapeType> targetELandscape = targetBlock.GetLandscape().GetLandscapeTypeList();
                    for (int j=0; j < targetELandscape.Count; j++)
                    {
                        string proName = DisasterManager.Instance.TranslateStrToCamel(targetELandscape[j].ToString());
                        int disasterIdInt = (int)(typeof(DisasterSequenceStatic).GetProperty(proName).GetValue(sequenceTable, null));
                        EDisasterType disasterType = (EDisasterType)disasterIdInt;
                        // A neighbour qualifies only if its table cell maps to the same type as
                        // the spreading disaster. Unlike the in-block path, the type does not
                        // change on spread.
                        if ((disasterType != EDisasterType.NONE) && (disaster.type == disasterType))
                        {
                            float landscapeWeight = targetBlock.GetLandscape().GetLandscapeWeightByType(targetELandscape[j]);
                            float random = GetSequenceRandom(landscapeWeight);

                            // The target must be highlighted for this disaster and must not have
                            // held this unique id before. This keeps one chain from entering the
                            // same block twice.
                            if (IsBlockAvailableForDisaster(affectBlock, targetBlock, disaster.type, disaster.UniqueId))
                            {
                                float spreadR = DisasterManager.Instance.GetDisasterSpreadReduce(disasterType);
                                float spreadReductionFactor = spreadR * disaster.spreadReduce;

                                // Scale and damage gains on spread are the global rates times the
                                // disaster's own factors.
                                float scaleIncreaseOnSpread = global.ScaleIncrease * disaster.ScaleIncreaseOnSpread;
                                float damageIncreaseOnSpread = global.DamageIncrease * disaster.DamageIncreaseOnSpread;

                                int spreadRange = disaster.spreadRange - 1;
                                sequenceDatas.Add(
                                    new SequenceData(disasterType, disaster.SpreadDelay, disaster.affectBlock.transform.position
                                        , targetBlock.transform.position, random, disaster.SequenceId, disaster.UniqueId
                                        , targetBlock.blockId, spreadReductionFactor, spreadRange, scaleIncreaseOnSpread, damageIncreaseOnSpread
                                    )
                                );
                                // At most one entry per neighbour: the first qualifying landscape
                                // of the target wins, even if a later one has more weight.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("Can't find such block!");
                }
			}

            // Sorting sets the order in which entries reach the queue. Unlike the in-block path,
            // every entry that passes the threshold is kept.
            sequenceDatas.Sort(_sequenceComparer);

            float SpreadThreshold = DisasterManager.Instance.GetDisasterSpreadThreshold(disaster.type);

            for (int i = 0; i < sequenceDatas.Count; i++)
            {
                // Example: a weight of 0.6 and a reduction of 0.5 give 0.3. That passes a
                // threshold of 0.25 and fails one of 0.35, and a value equal to the threshold
                // passes.
                if (sequenceDatas[i].disasterWeight * sequenceDatas[i].spreadReduce >= SpreadThreshold)
                {
                    VFXDisasterSpread newSpreadVFX = OnCreateSpreadVFX(sequenceDatas[i].startPosition, sequenceDatas[i].endPosition, sequenceDatas[i].leftDelayRound);

                    if (newSpreadVFX != null)
                    {
                        // The entry stores the VFX object's instance id, the same key under which
                        // the overriding hooks register the effect with the sequence manager.
                        sequenceDatas[i].spreadVFXId = newSpreadVFX.gameObject.GetInstanceID();
                    }

                    // All spread entries use the source's UniqueId as their queue key.
                    DisasterSequenceManager.Instance.InsertInDisasterSequence(disaster.UniqueId, sequenceDatas[i]);
                }
            }
        }
		#endregion

		#region Base city interface
		// function for disaster trigger out city. 
		public virtual void TriggerDisasterOutCity(DisasterBase disaster)
		{
            // Links are found by the source city id recorded on the disaster. Each linked city
            // must pass several checks before GenerateOutCityDisaster decides whether to queue
            // anything.
            List<CityLinkTableStatic> cityLinkList = StaticDataManager.GetInstance().Filter<CityLinkTableStatic>(obj => obj.CityId == disaster.InfluencedSourceId);
            foreach (CityLinkTableStatic cityLink in cityLinkList)
            {
                SourceNode linkedCity = WorldManager.Instance.GetSourceNode(cityLink.LinkCityId);

                if (linkedCity == null)
                {
                    // A link to a city with no scene node is only logged.
                    Debug.LogWarningFormat("The linked city {0} has no 3d model", cityLink.LinkCityId);
                    continue;
                }

                if (linkedCity.GetIsDestroyed())
                {
                    continue;
                }

                // Both checks run once per linked city, so one disaster can reach some links and
                // not others.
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
		#endregion

		#region Sequence Operation Method
		// function for disaster trigger in city. 
		// targeDisasterType is the disaster type that would be triggered.
		// disasterType is the disaster type that had triggered disaster in the city.
		// disasterSpreadRange is the spread range of disaster type that had triggered disaster in the city.
		// disasterUniqueId is the id of disaster that had triggered disaster in the city.
		// blockTable is the data struct of blocktable with the landscape.
		// sequenceTable is the sequence table data struct in the battle page when determined next disaster in the block.
		public void TriggerDisasterInCityByType(EDisasterType targetDisasterType, EDisasterType disasterType, int disasterSpreadRange
				, int disasterUniqueId, int disasterSequenceId, BlockListStatic blockTable, DisasterSequenceInsideBlockStatic sequenceTable
						, GlobalTableStatic global)
        {
            // Follows the same flow as TriggerDisasterInCity, but the target type is passed in and
            // the HOTAIR range rule of the in-block path applies. The source's
            // TriggerInBlockDisasterType is not changed.
            if (!DisasterSequenceManager.Instance.IsCityDisaster(targetDisasterType))
            {
                return;
            }

            if (!_isGamePhaseQualified(targetDisasterType))
            {
                return;
            }

            SourceNode city = WorldManager.Instance.GetSourceNode(blockTable.CityId);
            if (city.GetIsDestroyed())
            {
                return;
            }

            if (!DisasterSequenceManager.Instance.CheckSecondaryDisasterTriggerChance(targetDisasterType))
            {
                return;
            }

            // The delay comes from the first table row for the current game phase and the
            // triggering type. At least one such row must exist, or indexing it throws.
            List<DisasterTableStatic> disasterTableList = StaticDataManager.Instance.Filter<DisasterTableStatic>(
                obj => (obj.DisasterStage == (int)WorldManager.Instance.CurrentGamePhase) && (obj.DisasterId == (int)disasterType));

            int spreadRange = 0;
            if (disasterType == EDisasterType.HOTAIR)
            {
                spreadRange = DisasterManager.Instance.GetDisasterSpreadRange(targetDisasterType);
            }
            else
            {
                spreadRange = disasterSpreadRange;
            }

            int blockId = blockTable.Id;
            Block belongBlock = WorldManager.Instance.GetBlockDictionary()[blockId];
            // The entry runs from the block centre to the city with weight 1, unique id -1 and
            // reduction 1, and targets the city's own block.
            SequenceData sequenceData = new SequenceData(targetDisasterType, disasterTableList[0].SequenceDelay
                , belongBlock.transform.position, city.transform.position, 1f, disasterSequenceId, -1, city.BelongBlock
                , 1f, spreadRange
            );

            DisasterSequenceManager.Instance.InsertInDisasterSequence(disasterUniqueId, sequenceData);
        }

        // function for disaster trigger in city. 
        // disaster is the current disaster that had triggered disaster in the city.
        // blockTable is the data struct of blocktable with the landscape.
        // sequenceTable is the sequence table data struct in the battle page when determined next disaster in the block.
        public virtual void TriggerDisasterInCity(DisasterBase disaster, int disasterSequenceId, BlockListStatic blockTable, DisasterSequenceInsideBlockStatic sequenceTable, GlobalTableStatic global)
        {
            string proName = DisasterManager.Instance.TranslateStrToCamel(ELandscapeType.CITY.ToString());
            // The CITY column of the sequence row names the disaster that a city in this block can
            // suffer. Non-city types are dropped below.
            int disasterIdInt = (int)(typeof(DisasterSequenceInsideBlockStatic).GetProperty(proName).GetValue(sequenceTable, null));
            EDisasterType disasterType = (EDisasterType)disasterIdInt;
            if (!DisasterSequenceManager.Instance.IsCityDisaster(disasterType))
            {
                return;
            }

            if (!_isGamePhaseQualified(disasterType))
            {
                return;
            }

            SourceNode city = WorldManager.Instance.GetSourceNode(blockTable.CityId);
            if (city == null || city.GetIsDestroyed())
            {
                return;
            }

            if (!DisasterSequenceManager.Instance.CheckSecondaryDisasterTriggerChance(disasterType))
            {
                return;
            }

            // The delay is read from the first row matching the current phase and the source
            // disaster's type, not the new city disaster's type. An empty match throws at index 0.
            List<DisasterTableStatic> disasterTableList = StaticDataManager.Instance.Filter<DisasterTableStatic>(
                obj => (obj.DisasterStage == (int)WorldManager.Instance.CurrentGamePhase) && (obj.DisasterId == (int)disaster.type));

            int spreadRange = 0;
            // Unlike the in-block path, the range always comes from the new type's configuration,
            // whatever the source type.
            spreadRange = DisasterManager.Instance.GetDisasterSpreadRange(disasterType);

            int blockId = blockTable.Id;
            Block belongBlock = WorldManager.Instance.GetBlockDictionary()[blockId];
            SequenceData sequenceData = new SequenceData(disasterType, disasterTableList[0].SequenceDelay
                , belongBlock.transform.position, city.transform.position, 1f, disaster.SequenceId, -1, city.BelongBlock
                , 1f, spreadRange, 1f, 1f, 0
            );

            // A later non-empty landscape pick in TriggerDisasterInBlock overwrites this value.
            disaster.TriggerInBlockDisasterType = sequenceData.disasterType;
            // Queued under the source's UniqueId, while the entry itself carries -1.
            DisasterSequenceManager.Instance.InsertInDisasterSequence(disaster.UniqueId, sequenceData);
        }

		// function for create sequence disaster.
		// data is the sequence data when create next disaster.
		public virtual DisasterBase OnCreateSequenceDisaster(SequenceData data)
        {
            DisasterBase disaster = null;

            // if this block has once remained this disaster, the new one will not be created
            Block block = WorldManager.Instance.GetBlockDictionary()[data.blockId];
            // A block remembers each type and unique id it has hosted. A repeat returns null, so
            // callers must accept getting no disaster.
            if (block.IsDisasterOnceInBlock(data.disasterType, data.disasterUniqueId))
            {
                return null;
            }

            disaster = DisasterManager.Instance.CreateDisaster(data.disasterType, data.endPosition, data.spreadRange, data.spreadReduce
                        , data.disasterSequenceId, data.disasterUniqueId, data.blockId, data.scaleIncreaseOnSpread, data.damageIncreaseOnSpread);
            // Recording right after creation is what makes the check above refuse the next entry
            // of the same chain.
            block.InsertInPastDisaterDictionary(disaster.type, disaster.UniqueId);
            if (data.disasterType == EDisasterType.WILDFIRE)
            {
                // Keeps a running total of wildfires created through this path.
                DisasterManager.Instance.WildFireTotalCount += 1;
            }
            return disaster;
        }
        #endregion

        #region Base Tool Method
        // function for judgement whether this disaster type can spread out of the block.
        public virtual bool CanDisasterTypeSpreadOut(DisasterBase diaster)
        {
            // Only FLOOD and WILDFIRE report true.
            if (diaster.type == EDisasterType.FLOOD 
                || diaster.type == EDisasterType.WILDFIRE)
            {
                return true;
            }
            return false;
        }

        // function for judgement whether the target block can trigger this disaster type or not.
        public virtual bool IsBlockAvailableForDisaster(Block sourceBlock, Block targetBlock, EDisasterType disasterType, int uniqueId)
        {
            // Both conditions are required.
            if ((DisasterManager.Instance.ShouldBlockHighlightForDisaster(targetBlock.blockId)) 
                && (!targetBlock.IsDisasterOnceInBlock(disasterType, uniqueId))
            )
            {
                return true;
            }

            return false;
        }

        public virtual bool GenerateOutCityDisaster(SourceNode city, DisasterBase disaster)
        {
            bool hasTriggerDisaster = false;
            // Reads the global row itself, because no table is passed along the city path.
            var global = StaticDataManager.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);
            float SpreadThreshold = DisasterManager.Instance.GetDisasterSpreadThreshold(disaster.type);
            float spreadR = DisasterManager.Instance.GetDisasterSpreadReduce(disaster.type);
            float spreadReductionFactor = spreadR * disaster.spreadReduce;
            int spreadRange = disaster.spreadRange - 1;

            // A city is skipped if it is destroyed, already lists this unique id, or the
            // compounded reduction is not strictly above the threshold. Example: a factor of 0.8
            // times 0.5 gives 0.4, which passes a threshold of 0.3. The block path instead
            // compares weight times reduction using >=.
            if (!city.GetIsDestroyed()
                && !city.CityDisasterList.Contains(disaster.UniqueId)
                && (spreadReductionFactor > SpreadThreshold)
            )
            {
                float scaleIncreaseOnSpread = global.ScaleIncrease * disaster.ScaleIncreaseOnSpread;
                float damageIncreaseOnSpread = global.DamageIncrease * disaster.DamageIncreaseOnSpread;

                // The weight is fixed at 1, and the start point is the disaster's own position,
                // not its block's.
                SequenceData sequenceData = new SequenceData(disaster.type, disaster.SpreadDelay, disaster.transform.position
                    , city.transform.position, 1f, disaster.SequenceId, disaster.UniqueId, city.BelongBlock
                    , spreadReductionFactor, spreadRange, scaleIncreaseOnSpread, damageIncreaseOnSpread, 0
                );

                VFXDisasterSpread newSpreadVFX = OnCreateSpreadVFX(sequenceData.startPosition, sequenceData.endPosition, sequenceData.leftDelayRound);

                if (newSpreadVFX != null)
                {
                    sequenceData.spreadVFXId = newSpreadVFX.gameObject.GetInstanceID();
                }

                DisasterSequenceManager.Instance.InsertInDisasterSequence(disaster.UniqueId, sequenceData);
            }

            return hasTriggerDisaster;
        }
        #endregion

        // function for create spread vfx.
        protected virtual VFXDisasterSpread OnCreateSpreadVFX(Vector3 startPosition, Vector3 endPosition, int leftDelayRound)
        {
            // The base type has no spread effect. Callers treat null as no VFX and leave
            // spreadVFXId unset.
            VFXDisasterSpread vfxSpread = null;
            return vfxSpread;
        }
        
        // function for calculation of disaster changes to spread proterly.
        protected float GetSequenceRandom(float weight)
        { 
            var global = StaticDataManager.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);
			float minWeight = global.SequenceRandomMin;
            float maxWeight = global.SequenceRandomMax;
            // Random.Range with float bounds includes both ends. With min 0.8, max 1.2 and weight
            // 0.4, the result falls between 0.32 and 0.48.
            return weight * Random.Range(minWeight, maxWeight);
        }

        // function for judgement whether the game phase qualified or not.
        protected bool _isGamePhaseQualified(EDisasterType disasterType)
        {
            // Both city trigger paths use this phase check.
            return DisasterSequenceManager.Instance.IsGamePhaseQualified(disasterType);
        }

    }
    #endregion
}
