/*
 * Specializes the world manager for scenario 2, where link lines are not drawn and pollution
 * abilities always count as learned. A source's per-turn carbon growth is its table rate scaled
 * down by reduction percentages. Learned disaster skills add to the CCS reduction. Coins are
 * handed out over several frames by a coroutine that spawns one coin and adds one coin's
 * dark-force value per interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Data;

namespace Assets.Script.Manager
{
    public class WorldManager_Scenario2 : WorldManager
    {
        public override float GetCarbonGrowthPerTurn(int sourceId)
        {
            // Stays 0 when no source node matches the id.
            float totalCCS = 0f;
            SourceNode sourceNode = WorldManager.Instance.GetSourceNode(sourceId);
            if (sourceNode != null)
            {
                totalCCS = sourceNode.sourceTable.CarbonGrowthPreturn;

                // Reductions are fractions that add up; for example, a region value of 0.2 plus an
                // all-region value of 0.1 gives 0.3, so a rate of 10 becomes 7.
                float reducePercent = 0f;
                int regId = sourceNode.GetBelongRegionId();
                if (currentWorldReaction.carbonReducePercentDic.ContainsKey(regId))
                {
                    reducePercent += currentWorldReaction.carbonReducePercentDic[regId];
                }
                // check All region bonus
                if (currentWorldReaction.carbonReducePercentDic.ContainsKey(0))
                {
                    reducePercent += currentWorldReaction.carbonReducePercentDic[0];
                }

                totalCCS *= (1f - reducePercent);
            }

            return totalCCS;
        }

        protected override void _OnUpdateLinkLine()
        {
            //No Link Line in scenario 2
        }

        protected override void OnAbilityGenerated(object sender, AbilityGenerateEventArgs args)
        {
            if(args.type == SkillType.COMMON_DISASTER)
            {
                LearntAbilityDisaster disaster = AbilityManager.Instance.AbilityDictionary[args.id] as LearntAbilityDisaster;

                // Only a positive progression reduction is accumulated.
                if(disaster.ReduceCcsProgression > 0)
                {
                    ReduceCCSBySkills += disaster.ReduceCcsProgression;
                }
            }
        }

        public override bool GetAnyPollutionAbilityLearned()
        { 
            return true;
        }

        public override void ManuallyCreateCoin(int regionId, int coinCount, int cityId)
        {
            StartCoroutine(PlayDFPCoroutine(regionId, coinCount, cityId));
        }

        IEnumerator PlayDFPCoroutine(int regionId, int coinCount, int cityId)
        {
            // Starting the counter at the interval makes the first coin spawn on the first pass.
            _DFPVfxDelayCounter = _DFPVfxDelayInterval;
            while (coinCount > 0)
            {
                _DFPVfxDelayCounter += TimeManager.Instance.deltaTime;
                if (_DFPVfxDelayCounter >= _DFPVfxDelayInterval)
                {
                    GameObject coinGameObject = Utilities.SimpleObjectPool.Instance.SpawnObject(Utilities.EPoolObjectType.COIN_COLLECT_RED);

                    coinGameObject.transform.position = this.GetSourceNode(cityId).gameObject.transform.position;

                    DarkForceManager.Instance.IncreaseDFP((int)WorldManager.Instance.OneCoinValue);
                    coinCount--;

                    // Resetting to zero drops any leftover time beyond the interval.
                    _DFPVfxDelayCounter = 0f;
                }
                // Yields for one frame, so at most one coin is created per frame.
                yield return null;
            }
        }
    }
}
