using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The abilities of the ability map: which are learnt, which may be learnt next, what they
    /// cost in dark force points, and per region the added-up figures of the learnt abilities of
    /// each kind.
    /// </summary>
    public class AbilityManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            LEARNTABILITIES = 0,
        }

        private static AbilityManager _instance;

        public static AbilityManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Every ability of the tables, by id.
        /// </summary>
        public Dictionary<int, LearntAbility> AbilityDictionary = new Dictionary<int, LearntAbility>();

        /// <summary>
        /// Learnt ability ids, in the order they were learnt.
        /// </summary>
        public List<int> LearntAbilities = new List<int>();

        /// <summary>
        /// Abilities whose prerequisites are all learnt, the learnt ones included.
        /// </summary>
        public List<int> UnlockedAbilities = new List<int>();

        #region Learnt totals by region
        // Each entry adds up the learnt abilities of one kind in one region. An import/export
        // ability counts for the region it exports to. A region without such an ability has no
        // entry.
        public Dictionary<int, LearntAbility> LearntProductAbilities = new Dictionary<int, LearntAbility>();
        public Dictionary<int, LearntAbility> LearntImpExpAbilities = new Dictionary<int, LearntAbility>();
        public Dictionary<int, LearntAbility> LearntAwarenessPreventRise = new Dictionary<int, LearntAbility>();
        public Dictionary<int, LearntAbility> LearntAwarenessPreventDisaster = new Dictionary<int, LearntAbility>();
        public Dictionary<int, LearntAbility> LearntAwarenessReduce = new Dictionary<int, LearntAbility>();
        public Dictionary<int, LearntAbility> LearntRumorLeoAbilities = new Dictionary<int, LearntAbility>();
        public Dictionary<int, LearntAbility> LearntRumorSlowdownLeo = new Dictionary<int, LearntAbility>();
        #endregion

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Reads every ability row of AbilityCollectionStatic, then forgets what was learnt.
        /// </summary>
        public void Initialize()
        {
            AbilityDictionary.Clear();
            foreach (AbilityCollectionStatic row in Singleton<StaticDataManager>.Instance.Filter<AbilityCollectionStatic>(r => true))
            {
                AbilityDictionary[row.Id] = _CreateAbility(row);
            }
            Reset();
        }

        public virtual void Reset()
        {
            LearntAbilities.Clear();
            foreach (SkillType type in Enum.GetValues(typeof(SkillType)))
            {
                Dictionary<int, LearntAbility> totals = _GetTotals(type);
                if (totals != null)
                {
                    totals.Clear();
                }
            }
            _RefreshUnlocked();
        }

        /// <summary>
        /// The table price changed by the world reactions: first their percentage, then their
        /// fixed amount. It can fall below zero.
        /// </summary>
        public int GetCost(int iD)
        {
            CurrentWorldReaction reaction = WorldManager.Instance.currentWorldReaction;
            float percent;
            short modifier;
            reaction.abilityPricePercentDic.TryGetValue(iD, out percent);
            reaction.abilityPriceModifierDic.TryGetValue(iD, out modifier);
            return Mathf.RoundToInt(GetOriginalCost(iD) * (1f + percent)) + modifier;
        }

        public int GetOriginalCost(int iD)
        {
            return _Table(iD).Cost;
        }

        /// <summary>
        /// True for an unlocked, unlearnt, unbanned ability of a living region that the player
        /// can pay for.
        /// </summary>
        public bool CanGenerate(int iD)
        {
            LearntAbility ability;
            if (!AbilityDictionary.TryGetValue(iD, out ability) || LearntAbilities.Contains(iD)
                || !UnlockedAbilities.Contains(iD) || ability.IsBan)
            {
                return false;
            }
            Region region;
            if (WorldManager.Instance.GetRegionDictionary().TryGetValue(ability.belongRegionId, out region) && region.GetRegionDestroyed())
            {
                return false;
            }
            return DarkForceManager.Instance.DarkForcePoints >= GetCost(iD);
        }

        /// <summary>
        /// True for a learnt ability that no other learnt ability needs.
        /// </summary>
        public bool CanDegenerate(int iD)
        {
            return LearntAbilities.Contains(iD)
                && !LearntAbilities.Exists(id => AbilityDictionary[id].UnlockConditions.Contains(iD));
        }

        /// <summary>
        /// Learns the ability, paying its cost when payCost is set (abilities granted at the start
        /// are free), and tells the world through EventManager.
        /// </summary>
        public void GenerateAbility(int unlockAbilityId, bool payCost)
        {
            if (LearntAbilities.Contains(unlockAbilityId))
            {
                return;
            }
            if (payCost)
            {
                DarkForceManager.Instance.DecreaseDFP(GetCost(unlockAbilityId));
            }
            LearntAbility ability = AbilityDictionary[unlockAbilityId];
            _Learn(ability);
            EventManager.Instance.DispatchEvent(new AbilityGenerateEventArgs(ability.ID, ability.skillType, ability.comboSkill));
        }

        /// <summary>
        /// Unlearns the ability; what was paid for it is not given back.
        /// </summary>
        public void DegenerateAbility(int iD)
        {
            if (!LearntAbilities.Remove(iD))
            {
                return;
            }
            LearntAbility ability = AbilityDictionary[iD];
            _AddToTotals(ability, -1);
            _RefreshUnlocked();
            EventManager.Instance.DispatchEvent(new AbilityDegenerateEventArgs(iD, ability.skillType));
        }

        protected virtual LearntAbility _CreateAbility(AbilityCollectionStatic row)
        {
            return new LearntAbility(row.Id);
        }

        protected static AbilityCollectionStatic _Table(int id)
        {
            return Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(id);
        }

        private void _Learn(LearntAbility ability)
        {
            LearntAbilities.Add(ability.ID);
            _AddToTotals(ability, 1);
            _RefreshUnlocked();
        }

        private Dictionary<int, LearntAbility> _GetTotals(SkillType type)
        {
            switch (type)
            {
                case SkillType.PRODUCT: return LearntProductAbilities;
                case SkillType.IMPORT_EXPORT: return LearntImpExpAbilities;
                case SkillType.AWARENESS_PREVENT_RISE: return LearntAwarenessPreventRise;
                case SkillType.AWARENESS_PREVENT_DISASTER: return LearntAwarenessPreventDisaster;
                case SkillType.AWARENESS_REDUCE: return LearntAwarenessReduce;
                case SkillType.RUMOR_LEO: return LearntRumorLeoAbilities;
                case SkillType.RUMOR_SLOWDOWN_LEO: return LearntRumorSlowdownLeo;
            }
            return null;
        }

        private static int _TotalRegion(LearntAbility ability)
        {
            return ability.skillType == SkillType.IMPORT_EXPORT ? ability.ImportRegionId : ability.belongRegionId;
        }

        /// <summary>
        /// Adds (sign 1) or takes away (sign -1) the ability's figures in its region's total. The
        /// pollution is scaled by the world reactions' carbon modifier at that moment.
        /// </summary>
        protected virtual void _AddToTotals(LearntAbility ability, int sign)
        {
            Dictionary<int, LearntAbility> totals = _GetTotals(ability.skillType);
            if (totals == null)
            {
                return;
            }
            int regionId = _TotalRegion(ability);
            LearntAbility total;
            if (!totals.TryGetValue(regionId, out total))
            {
                total = new LearntAbility();
                total.skillType = ability.skillType;
                total.belongRegionId = regionId;
                totals[regionId] = total;
            }
            float carbon = sign * (1f + ability.carbonModify);
            total.pollutionIncrease += ability.pollutionIncrease * carbon;
            total.pollutionPopulationModifier += ability.pollutionPopulationModifier * carbon;
            total.pollutionExport += ability.pollutionExport * (1f + ability.pollutionExportBonus) * carbon;
            total.UICarbonShow += sign * ability.UICarbonShow;
            total.UIProfitShow += sign * ability.UIProfitShow;
            total.leoReduce += sign * ability.leoReduce;
            total.stopAwarenessTurn += sign * ability.stopAwarenessTurn;
            total.researchAwarenessReduce += sign * ability.researchAwarenessReduce;
            total.disasterAwarenessReduce += sign * ability.disasterAwarenessReduce;
            total.slowdownLeo += sign * ability.slowdownLeo;
            total.slowdownFollower += sign * ability.slowdownFollower;

            if (sign < 0 && !LearntAbilities.Exists(id => AbilityDictionary[id].skillType == ability.skillType && _TotalRegion(AbilityDictionary[id]) == regionId))
            {
                totals.Remove(regionId);
            }
        }

        private void _RefreshUnlocked()
        {
            UnlockedAbilities.Clear();
            foreach (LearntAbility ability in AbilityDictionary.Values)
            {
                if (ability.UnlockConditions.TrueForAll(id => id == 0 || LearntAbilities.Contains(id)))
                {
                    UnlockedAbilities.Add(ability.ID);
                }
            }
        }

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.LEARNTABILITIES)] = LearntAbilities.ConvertAll(id => (object)id);
            return data;
        }

        /// <summary>
        /// Learns the saved abilities again, free and without events, since the regions keep
        /// their own state. The world reactions must be loaded first.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            Reset();
            List<object> learnt = data[T(SaveLoadItem.LEARNTABILITIES)] as List<object>;
            for (int i = 0; learnt != null && i < learnt.Count; i++)
            {
                LearntAbility ability;
                if (AbilityDictionary.TryGetValue(Convert.ToInt32(learnt[i]), out ability))
                {
                    _Learn(ability);
                }
            }
        }
        #endregion
    }
}
