using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// An ability of the ability map, read from its AbilityCollectionStatic and AbilityUIStatic
    /// rows. The modifiers and the ban come from the world reactions applied so far. An empty
    /// one can add up the figures of the abilities learnt in a region.
    /// </summary>
    public class LearntAbility
    {
        public int ID;
        public SkillType skillType;
        public int belongRegionId;
        public int ImportRegionId;
        /// <summary>
        /// Trade lane of an import/export ability; a harbour's key is region * 100 + this.
        /// </summary>
        public int affectLink;
        public float pollutionIncrease;
        public float pollutionPopulationModifier;
        /// <summary>
        /// Carbon a trade ability ships to each city of its import region per period, and the share
        /// the shipping adds to it (a region's total holds the carbon with its share added).
        /// </summary>
        public float pollutionExport;
        public float pollutionExportBonus;
        public float awarenessOneTurn;
        public float awarenessTotal;
        public float profitOneTurn;
        public float profitTotal;
        public float leoReduce;
        public int comboSkill;
        public int comboProfit;
        public float comboCarbon;
        public float UICarbonShow;
        public float UIProfitShow;
        public int stopAwarenessTurn;
        public float researchAwarenessReduce;
        public float disasterAwarenessReduce;
        public int slowdownLeo;
        public int slowdownFollower;
        /// <summary>
        /// Index of its icon picture (the Icon column of AbilityUIStatic).
        /// </summary>
        public int icon;
        /// <summary>
        /// Abilities that must be learnt first; 0 marks an empty slot.
        /// </summary>
        public List<int> UnlockConditions = new List<int>();

        public LearntAbility()
        {
        }

        public LearntAbility(int id)
        {
            ID = id;
            AbilityCollectionStatic table = Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(id);
            skillType = (SkillType)table.SkillType;
            belongRegionId = table.BelongRegion;
            ImportRegionId = table.ImportRegion;
            affectLink = table.AffectLink;
            pollutionIncrease = table.PollutionIncrease;
            pollutionPopulationModifier = table.PopulationPollutionModifier;
            pollutionExport = table.PollutionExport;
            pollutionExportBonus = table.PollutionExportBonus;
            awarenessOneTurn = table.AwarenessOneTurn;
            awarenessTotal = table.AwarenessTotal;
            profitOneTurn = table.ProfitOneTurn;
            profitTotal = table.ProfitTotal;
            leoReduce = table.LeoReduce;
            comboSkill = table.ComboSkill;
            comboProfit = table.ComboProfit;
            comboCarbon = table.ComboCarbon;
            UICarbonShow = table.CarbonShow;
            UIProfitShow = table.ProfitShow;
            stopAwarenessTurn = table.StopAwarenessTurn;
            researchAwarenessReduce = table.ResearchReduce;
            disasterAwarenessReduce = table.ReduceDisasterAwareness;
            slowdownLeo = table.SlowdownLeo;
            slowdownFollower = table.SlowdownFollower;
            AbilityUIStatic ui = Singleton<StaticDataManager>.Instance.Get<AbilityUIStatic>(id);
            if (ui != null)
            {
                icon = ui.Icon;
                UnlockConditions.Add(ui.PreRequestAbilityId01);
                UnlockConditions.Add(ui.PreRequestAbilityId02);
                UnlockConditions.Add(ui.PreRequestAbilityId03);
            }
        }

        /// <summary>
        /// A world reaction has banned it, so it cannot be learnt.
        /// </summary>
        public bool IsBan
        {
            get
            {
                bool ban;
                return _Reaction().banAbilityDic.TryGetValue(ID, out ban) && ban;
            }
        }

        /// <summary>
        /// Profit added to its total by world reactions.
        /// </summary>
        public int profitModify
        {
            get
            {
                short value;
                _Reaction().abilityProfitModifierDic.TryGetValue(ID, out value);
                return value;
            }
        }

        /// <summary>
        /// Share by which world reactions scale its profit total (0.1 is +10%).
        /// </summary>
        public float profitPercent
        {
            get { return _Modifier(_Reaction().abilityProfitPercentDic); }
        }

        /// <summary>
        /// Share by which world reactions scale its pollution.
        /// </summary>
        public float carbonModify
        {
            get { return _Modifier(_Reaction().abilityCarbonModifierDic); }
        }

        /// <summary>
        /// Awareness added to its total by world reactions.
        /// </summary>
        public float awarenessModify
        {
            get { return _Modifier(_Reaction().abilityAwarenessModifierDic); }
        }

        private float _Modifier(Dictionary<int, float> dic)
        {
            float value;
            dic.TryGetValue(ID, out value);
            return value;
        }

        private static CurrentWorldReaction _Reaction()
        {
            return WorldManager.Instance.currentWorldReaction;
        }
    }
}
