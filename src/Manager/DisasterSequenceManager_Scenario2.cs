/*
 * Makes secondary disasters depend on abilities learnt through AbilityManager_Scenario2; when no
 * ability has been learnt for a type, both checks return false.
 */
using Assets.Script.Data;
using Assets.Script.Skill;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class DisasterSequenceManager_Scenario2 : DisasterSequenceManager
    {
        public override bool CheckSecondaryDisasterTriggerChance(EDisasterType disasterType)
        {
            var rev = false;
            var manager = AbilityManager.Instance as AbilityManager_Scenario2;

            if (manager.LearntSecondaryDisasterAbilities.ContainsKey(disasterType))
            {
                var learnt = manager.LearntSecondaryDisasterAbilities[disasterType] as LearntAbilityDisaster;

                var upRate = learnt.TriggerChanceUp;
                // Unity's float Random.Range includes both ends, so a TriggerChanceUp of 0.3
                // passes on rolls from 0 to 0.3, and a chance of 0 passes only on a roll of
                // exactly 0.
                var rate = Random.Range(0f, 1f);

                if (rate <= upRate)
                {
                    rev = true;
                }
            }
            return rev;
        }
        public override bool CheckSecondaryDisasterSpreadInRegion(EDisasterType disasterType)
        {
            var rev = false;
            var manager = AbilityManager.Instance as AbilityManager_Scenario2;

            if (manager.LearntSecondaryDisasterAbilities.ContainsKey(disasterType))
            {
                var learnt = manager.LearntSecondaryDisasterAbilities[disasterType] as LearntAbilityDisaster;

                // Any positive SpreadInRegion allows spreading; zero or a negative value does not.
                var spread = learnt.SpreadInRegion;

                if (spread > 0)
                {
                    rev = true;
                }
            }
            return rev;
        }
    }
}
