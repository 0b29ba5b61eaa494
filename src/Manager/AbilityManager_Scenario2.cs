using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Plugin.Models;
using Assets.Script.Skill;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Abilities of the scenario with disaster abilities: each one strengthens one disaster type,
    /// and the learnt ones of a type together decide whether its secondary disasters trigger and
    /// spread.
    /// </summary>
    public class AbilityManager_Scenario2 : AbilityManager
    {
        /// <summary>
        /// Per disaster type, the added-up figures of its learnt disaster abilities.
        /// </summary>
        public Dictionary<EDisasterType, LearntAbilityDisaster> LearntSecondaryDisasterAbilities = new Dictionary<EDisasterType, LearntAbilityDisaster>();

        public override void Reset()
        {
            LearntSecondaryDisasterAbilities.Clear();
            base.Reset();
        }

        /// <summary>
        /// Damage bar of the ability map: the learnt abilities' Damage_Show for this type.
        /// </summary>
        public float GetDamageShow(EDisasterType type)
        {
            return _SumShow(type, row => row.DamageShow);
        }

        public float GetSpreadShow(EDisasterType type)
        {
            return _SumShow(type, row => row.SpreadShow);
        }

        public float GetAwarenessShow(EDisasterType type)
        {
            return _SumShow(type, row => row.AwarenessShow);
        }

        protected override LearntAbility _CreateAbility(AbilityCollectionStatic row)
        {
            if ((SkillType)row.SkillType == SkillType.COMMON_DISASTER)
            {
                return new LearntAbilityDisaster(row.Id);
            }
            return base._CreateAbility(row);
        }

        /// <summary>
        /// After a disaster ability is learnt or unlearnt, adds up again the trigger chance and the
        /// in-region spread of the learnt abilities of its disaster type.
        /// </summary>
        protected override void _AddToTotals(LearntAbility ability, int sign)
        {
            base._AddToTotals(ability, sign);
            if (ability.skillType != SkillType.COMMON_DISASTER)
            {
                return;
            }
            int type = _Table(ability.ID).AffectDisasterType;
            LearntSecondaryDisasterAbilities.Remove((EDisasterType)type);
            foreach (int id in LearntAbilities)
            {
                LearntAbilityDisaster learnt = AbilityDictionary[id] as LearntAbilityDisaster;
                if (learnt == null || _Table(id).AffectDisasterType != type)
                {
                    continue;
                }
                LearntAbilityDisaster total;
                if (!LearntSecondaryDisasterAbilities.TryGetValue((EDisasterType)type, out total))
                {
                    LearntSecondaryDisasterAbilities[(EDisasterType)type] = new LearntAbilityDisaster(id);
                }
                else
                {
                    total.TriggerChanceUp += learnt.TriggerChanceUp;
                    total.SpreadInRegion += learnt.SpreadInRegion;
                }
            }
        }

        private float _SumShow(EDisasterType type, Func<AbilityCollectionStatic, float> show)
        {
            float sum = 0f;
            foreach (int id in LearntAbilities)
            {
                AbilityCollectionStatic row = _Table(id);
                if (row.AffectDisasterType == (int)type)
                {
                    sum += show(row);
                }
            }
            return sum;
        }
    }
}
