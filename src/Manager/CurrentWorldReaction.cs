using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.UI;
using Assets.Script.Utilities;
using Assets.Script.SaveLoad;

namespace Assets.Script.Manager
{
    /*
    结构：
    　　CurrentWorldReaction
        　　——通用数据
        　　——每个区域乘以系数的数据（数组或dictionary）
    　　——科技树相关
    　　——干涉货币和节点浮动函数

    　　物理污染之后以后，会生成数据cur
    　　然后在定价节点计算时，会查询这个cur数据。
    　　*/
    public class CurrentWorldReaction
    {
        /// <summary>
        /// The numeric value of each item is its key in the save data, via T. Reordering or
        /// inserting members changes the keys and breaks older saves.
        /// </summary>
        private enum SaveLoadItem
        {
            ABILITYPROFITMODIFIERDIC = 0,
            ABILITYPROFITPERCENTDIC,
            ABILITYPRICEMODIFIERDIC,
            ABILITYPRICEPERCENTDIC,
            ABILITYCARBONMODIFIERDIC,
            ABILITYAWARENESSMODIFIERDIC,
            GLOBALMODIFIERDIC,
            BANABILITYDIC,
            GOVERNMENTACTIONTIMES,
            COPTIMES,
            REGIONREQUIREMENTTIMES,
            SHELTERBUILDTIMES,
            REQUIREABILITIES,
            CARBONREDUCEPERCENTDIC
        }

        /// <summary>
        /// Sums are stored as short. Each addition is cast back to short, so a total beyond 32767
        /// wraps around.
        /// </summary>
        public Dictionary<int, short> abilityProfitModifierDic = new Dictionary<int, short>();
        public Dictionary<int, short> abilityPriceModifierDic = new Dictionary<int, short>();
        public Dictionary<int, float> abilityCarbonModifierDic = new Dictionary<int, float>();
        public Dictionary<int, float> abilityAwarenessModifierDic = new Dictionary<int, float>();
        //精度保留一位小数，相比与被除数是x.0的小数应为：1/3 = 0.3，
        public Dictionary<int, float> abilityProfitPercentDic = new Dictionary<int, float>();
        /// <summary>
        /// Percentages are added together across reactions; they are not multiplied.
        /// </summary>
        public Dictionary<int, float> abilityPricePercentDic = new Dictionary<int, float>();
        //1 means carbon will be reduced by 100%
        public Dictionary<int, float> carbonReducePercentDic = new Dictionary<int, float>();

        /// <summary>
        /// Keyed by enum. It is saved as an int key and cast back to the enum on load.
        /// </summary>
        public Dictionary<WorldReactionModifiedType, float> globalModifierDic = new Dictionary<WorldReactionModifiedType, float>();
        //不可购买的技能
        public Dictionary<int, bool> banAbilityDic = new Dictionary<int, bool>();
        /// <summary>
        /// These counters are only saved and loaded here. UpdateReaction does not change them.
        /// </summary>
        public int governmentActionTimes = 0;
        public int copTimes = 0;
        public int regionRequirementTimes = 0;
        public int shelterBuildTimes = 0;

        //科技树
        public List<int> requireAbilities = new List<int>();
        /// <summary>
        /// Not saved or loaded by this class.
        /// </summary>
        public List<int> requireConditionAbilities = new List<int>();

        /// <summary>
        /// Applies one world reaction. The four modifier types add onto per-ability totals.
        /// REGION_REQUIREMENT scales pollution of learnt abilities. BUILD_SHELTER builds shelters.
        /// COP_SCENARIO3 adds a per-region carbon reduction.
        /// </summary>
        public void UpdateReaction(WorldReactionData data)
        {
            WorldReactionType type = data.type;
            switch (type)
            {
                case WorldReactionType.GOVERNMENT_ACTION:
                case WorldReactionType.COP_VOTE:
                case WorldReactionType.MODIFIED_SECRETLY:
                case WorldReactionType.MODIFIED_ABOVE_BOARD:
                    for (int i = 0; i < data.modifyAblities.Count; i++)
                    {
                        int abilityId = (int)data.modifyAblities[i];

                        // An existing entry is always added to, even when the new amount is 0. A
                        // new key is only created for a nonzero amount, so abilities with no
                        // effect never get an entry.
                        if (abilityProfitModifierDic.ContainsKey(abilityId))
                            abilityProfitModifierDic[abilityId] = (short)(abilityProfitModifierDic[abilityId] + data.profitModifier);
                        else if (data.profitModifier != 0)
                            abilityProfitModifierDic[abilityId] = data.profitModifier;

                        if (abilityPriceModifierDic.ContainsKey(abilityId))
                            abilityPriceModifierDic[abilityId] = (short)(abilityPriceModifierDic[abilityId] + data.priceModifier);
                        else if (data.priceModifier != 0)
                            abilityPriceModifierDic[abilityId] = data.priceModifier;

                        if (abilityCarbonModifierDic.ContainsKey(abilityId))
                            abilityCarbonModifierDic[abilityId] = abilityCarbonModifierDic[abilityId] + data.carbonModifier;
                        else if (data.carbonModifier != 0.0f)
                            abilityCarbonModifierDic[abilityId] = data.carbonModifier;

                        if (abilityAwarenessModifierDic.ContainsKey(abilityId))
                            abilityAwarenessModifierDic[abilityId] = abilityAwarenessModifierDic[abilityId] + data.awarenessModifier;
                        else if (data.awarenessModifier != 0.0f)
                            abilityAwarenessModifierDic[abilityId] = data.awarenessModifier;

                        // The comparison with int 0 works on the float values because the int is
                        // converted to float.
                        if (abilityProfitPercentDic.ContainsKey(abilityId))
                            abilityProfitPercentDic[abilityId] = abilityProfitPercentDic[abilityId] + data.profitPercent;
                        else if (data.profitPercent != 0)
                            abilityProfitPercentDic[abilityId] = data.profitPercent;


                        if (abilityPricePercentDic.ContainsKey(abilityId))
                            abilityPricePercentDic[abilityId] = abilityPricePercentDic[abilityId] + data.pricePercent;
                        else if (data.pricePercent != 0)
                            abilityPricePercentDic[abilityId] = data.pricePercent;

                        // A ban is sticky: no reaction here ever sets an ability back to false.
                        if (data.banFlag == 1)
                        {
                            banAbilityDic[abilityId] = true;
                        }
                    }

                    // Global modifiers follow the same rule as the others: amounts add onto the
                    // current value, and a missing key starts at the amount.
                    foreach (var item in data.globalModifier)
                    {
                        if (globalModifierDic.ContainsKey(item.Key))
                            globalModifierDic[item.Key] = globalModifierDic[item.Key] + item.Value;
                        else
                            globalModifierDic[item.Key] = item.Value;
                    }

                    // A loss is capped at the player's current points. For example, with 30 points
                    // a modifier of -50 becomes -30, so the total never drops below zero. The
                    // capped value is also written back into data.
                    if (data.totalProfitModifier != 0)
                    {
                        if (data.totalProfitModifier < 0 && data.totalProfitModifier < (-DarkForceManager.Instance.DarkForcePoints))
                            data.totalProfitModifier = -DarkForceManager.Instance.DarkForcePoints;
                        // Coins are shown at holdCityId, and GetSourceNode must resolve that id.
                        WorldManager.Instance.GetSourceNode(data.holdCityId).PlayGetCoint(data.totalProfitModifier);
                        DarkForceManager.Instance.IncreaseDFP(data.totalProfitModifier);
                    }
                    break;
                case WorldReactionType.REGION_REQUIREMENT:
                    for (int i = 0; i < data.modifyAblities.Count; i++)
                    {
                        // Each listed ability must exist in AbilityDictionary, or the indexer
                        // throws. Only learnt abilities are changed.
                        LearntAbility learntAbility = AbilityManager.Instance.AbilityDictionary[data.modifyAblities[i]];
                        if (AbilityManager.Instance.LearntAbilities.Contains(learntAbility.ID))
                        {
                            if (AbilityManager.Instance.AbilityDictionary[learntAbility.ID].skillType == SkillType.PRODUCT)
                            {
                                if (AbilityManager.Instance.LearntProductAbilities.ContainsKey(learntAbility.belongRegionId))
                                {
                                    // Adds the base pollution scaled by the ability's own carbon
                                    // modifier and then the reaction's factor. For example, base
                                    // 10, carbonModify 0.2 and carbonModifier 0.5 add 10 × 1.2 ×
                                    // 0.5 = 6.
                                    AbilityManager.Instance.LearntProductAbilities[learntAbility.belongRegionId].pollutionIncrease += learntAbility.pollutionIncrease * (1.0f + learntAbility.carbonModify) * data.carbonModifier;
                                    AbilityManager.Instance.LearntProductAbilities[learntAbility.belongRegionId].pollutionPopulationModifier += learntAbility.pollutionPopulationModifier * (1.0f + learntAbility.carbonModify) * data.carbonModifier;
                                }
                            }
                            else if (AbilityManager.Instance.AbilityDictionary[learntAbility.ID].skillType == SkillType.IMPORT_EXPORT)
                            {
                                if (AbilityManager.Instance.LearntImpExpAbilities.ContainsKey(learntAbility.belongRegionId))
                                {
                                    AbilityManager.Instance.LearntImpExpAbilities[learntAbility.belongRegionId].pollutionIncrease += learntAbility.pollutionIncrease * (1.0f + learntAbility.carbonModify) * data.carbonModifier;
                                    AbilityManager.Instance.LearntImpExpAbilities[learntAbility.belongRegionId].pollutionPopulationModifier += learntAbility.pollutionPopulationModifier * (1.0f + learntAbility.carbonModify) * data.carbonModifier;
                                }
                            }

                            // affectRegionId must be present in the region dictionary. The lookup
                            // happens for every learnt ability listed, but a combo profit entry is
                            // only added when profitModifier is positive.
                            Region oRegion=WorldManager.Instance.GetRegionDictionary()[data.affectRegionId];
                            if (data.profitModifier > 0)
                            {
                                oRegion.comboProfitList.Add((int)data.profitModifier);
                            }
                        }
                    }
                    // The same loss cap and payout as the modifier reactions, applied once after
                    // the loop.
                    if (data.totalProfitModifier != 0)
                    {
                        if (data.totalProfitModifier < 0 && data.totalProfitModifier < (-DarkForceManager.Instance.DarkForcePoints))
                            data.totalProfitModifier = -DarkForceManager.Instance.DarkForcePoints;
                        WorldManager.Instance.GetSourceNode(data.holdCityId).PlayGetCoint(data.totalProfitModifier);
                        DarkForceManager.Instance.IncreaseDFP(data.totalProfitModifier);
                    }
                    break;
                case WorldReactionType.BUILD_SHELTER:
                    // A missing region only logs a warning, so a bad id does not stop the game.
                    Region region = WorldManager.Instance.TryGetRegionByRegionId(data.shelterRegionId);

                    if (region != null)
                    {
                        region.BuildShelterInCities();
                        NewsList.Instance.AddNewsListItem(NewsListType.BUILD_SHELTER, data.shelterRegionId);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("Can't find the region of " + data.shelterRegionId);
                    }
                    break;
                case WorldReactionType.COP_SCENARIO3:
                    // Reductions for one region add up. Following the field note, 1 means 100%, so
                    // two reactions of 0.3 give 0.6.
                    if (!carbonReducePercentDic.ContainsKey(data.reduceCarbonRegionId))
                        carbonReducePercentDic.Add(data.reduceCarbonRegionId, data.reduceRegionCarbonIncrease);
                    else
                        carbonReducePercentDic[data.reduceCarbonRegionId] += data.reduceRegionCarbonIncrease;                    
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns a save item into its numeric key. For example, COPTIMES becomes "9".
        /// </summary>
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Each dictionary is written as a list of {"k", "v"} entries, so the save format does not
        /// need non-string keys.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            List<object> listAbilityProfitModifierDic = new List<object>();
            foreach (var kvp in abilityProfitModifierDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listAbilityProfitModifierDic.Add(entry);
            }
            data[T(SaveLoadItem.ABILITYPROFITMODIFIERDIC)] = listAbilityProfitModifierDic;

            List<object> listAbilityProfitPercentDic = new List<object>();
            foreach (var kvp in abilityProfitPercentDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listAbilityProfitPercentDic.Add(entry);
            }
            data[T(SaveLoadItem.ABILITYPROFITPERCENTDIC)] = listAbilityProfitPercentDic;

            List<object> listAbilityPriceModifierDic = new List<object>();
            foreach (var kvp in abilityPriceModifierDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listAbilityPriceModifierDic.Add(entry);
            }
            data[T(SaveLoadItem.ABILITYPRICEMODIFIERDIC)] = listAbilityPriceModifierDic;

            List<object> listAbilityPricePercentDic = new List<object>();
            foreach (var kvp in abilityPricePercentDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listAbilityPricePercentDic.Add(entry);
            }
            data[T(SaveLoadItem.ABILITYPRICEPERCENTDIC)] = listAbilityPricePercentDic;

            List<object> listAbilityCarbonModifierDic = new List<object>();
            foreach (var kvp in abilityCarbonModifierDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listAbilityCarbonModifierDic.Add(entry);
            }
            data[T(SaveLoadItem.ABILITYCARBONMODIFIERDIC)] = listAbilityCarbonModifierDic;

            List<object> listAbilityAwarenessModifierDic = new List<object>();
            foreach (var kvp in abilityAwarenessModifierDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listAbilityAwarenessModifierDic.Add(entry);
            }
            data[T(SaveLoadItem.ABILITYAWARENESSMODIFIERDIC)] = listAbilityAwarenessModifierDic;

            List<object> listGlobalModifierDic = new List<object>();
            foreach (var kvp in globalModifierDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                // The enum key is stored as int so it matches the Convert.ToInt32 cast on load.
                entry["k"] = (int)kvp.Key;
                entry["v"] = kvp.Value;
                listGlobalModifierDic.Add(entry);
            }
            data[T(SaveLoadItem.GLOBALMODIFIERDIC)] = listGlobalModifierDic;

            List<object> listBanAbilityDic = new List<object>();
            foreach (var kvp in banAbilityDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listBanAbilityDic.Add(entry);
            }
            data[T(SaveLoadItem.BANABILITYDIC)] = listBanAbilityDic;

            List<object> listCarbonReducePercentDic = new List<object>();
            foreach (var kvp in carbonReducePercentDic)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["k"] = kvp.Key;
                entry["v"] = kvp.Value;
                listCarbonReducePercentDic.Add(entry);
            }
            data[T(SaveLoadItem.CARBONREDUCEPERCENTDIC)] = listCarbonReducePercentDic;

            data[T(SaveLoadItem.GOVERNMENTACTIONTIMES)] = governmentActionTimes;
            data[T(SaveLoadItem.COPTIMES)] = copTimes;
            data[T(SaveLoadItem.REGIONREQUIREMENTTIMES)] = regionRequirementTimes;
            data[T(SaveLoadItem.SHELTERBUILDTIMES)] = shelterBuildTimes;

            data[T(SaveLoadItem.REQUIREABILITIES)] = requireAbilities;
            return data;
        }

        /// <summary>
        /// Uses Add, which throws on a key already present, so the dictionaries must be empty
        /// before loading. A missing or non-list entry is skipped through the null checks.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            List<object> listAbilityProfitModifierDic = data[T(SaveLoadItem.ABILITYPROFITMODIFIERDIC)] as List<object>;
            for (int iIdx = 0; listAbilityProfitModifierDic != null && iIdx < listAbilityProfitModifierDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listAbilityProfitModifierDic[iIdx] as Dictionary<string, object>;
                // Values are converted back to the field types: Int16 for the short dictionaries,
                // Single for the float ones.
                abilityProfitModifierDic.Add(Convert.ToInt32(item["k"]), Convert.ToInt16(item["v"]));
            }

            List<object> listAbilityProfitPercentDic = data[T(SaveLoadItem.ABILITYPROFITPERCENTDIC)] as List<object>;
            for (int iIdx = 0; listAbilityProfitPercentDic != null && iIdx < listAbilityProfitPercentDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listAbilityProfitPercentDic[iIdx] as Dictionary<string, object>;
                abilityProfitPercentDic.Add(Convert.ToInt32(item["k"]), Convert.ToSingle(item["v"]));
            }

            List<object> listAbilityPriceModifierDic = data[T(SaveLoadItem.ABILITYPRICEMODIFIERDIC)] as List<object>;
            for (int iIdx = 0; listAbilityPriceModifierDic != null && iIdx < listAbilityPriceModifierDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listAbilityPriceModifierDic[iIdx] as Dictionary<string, object>;
                abilityPriceModifierDic.Add(Convert.ToInt32(item["k"]), Convert.ToInt16(item["v"]));
            }

            List<object> listAbilityPricePercentDic = data[T(SaveLoadItem.ABILITYPRICEPERCENTDIC)] as List<object>;
            for (int iIdx = 0; listAbilityPricePercentDic != null && iIdx < listAbilityPricePercentDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listAbilityPricePercentDic[iIdx] as Dictionary<string, object>;
                abilityPricePercentDic.Add(Convert.ToInt32(item["k"]), Convert.ToSingle(item["v"]));
            }

            List<object> listAbilityCarbonModifierDic = data[T(SaveLoadItem.ABILITYCARBONMODIFIERDIC)] as List<object>;
            for (int iIdx = 0; listAbilityCarbonModifierDic != null && iIdx < listAbilityCarbonModifierDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listAbilityCarbonModifierDic[iIdx] as Dictionary<string, object>;
                abilityCarbonModifierDic.Add(Convert.ToInt32(item["k"]), Convert.ToSingle(item["v"]));
            }

            List<object> listAbilityAwarenessModifierDic = data[T(SaveLoadItem.ABILITYAWARENESSMODIFIERDIC)] as List<object>;
            for (int iIdx = 0; listAbilityAwarenessModifierDic != null && iIdx < listAbilityAwarenessModifierDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listAbilityAwarenessModifierDic[iIdx] as Dictionary<string, object>;
                abilityAwarenessModifierDic.Add(Convert.ToInt32(item["k"]), Convert.ToSingle(item["v"]));
            }

            List<object> listGlobalModifierDic = data[T(SaveLoadItem.GLOBALMODIFIERDIC)] as List<object>;
            for (int iIdx = 0; listGlobalModifierDic != null && iIdx < listGlobalModifierDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listGlobalModifierDic[iIdx] as Dictionary<string, object>;
                globalModifierDic.Add((WorldReactionModifiedType)Convert.ToInt32(item["k"]), Convert.ToSingle(item["v"]));
            }

            List<object> listBanAbilityDic = data[T(SaveLoadItem.BANABILITYDIC)] as List<object>;
            for (int iIdx = 0; listBanAbilityDic != null && iIdx < listBanAbilityDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listBanAbilityDic[iIdx] as Dictionary<string, object>;
                banAbilityDic.Add(Convert.ToInt32(item["k"]), Convert.ToBoolean(item["v"]));
            }

            List<object> listCarbonReducePercentDic = data[T(SaveLoadItem.CARBONREDUCEPERCENTDIC)] as List<object>;
            for (int iIdx = 0; listCarbonReducePercentDic != null && iIdx < listCarbonReducePercentDic.Count; iIdx++)
            {
                Dictionary<string, object> item = listCarbonReducePercentDic[iIdx] as Dictionary<string, object>;
                carbonReducePercentDic.Add(Convert.ToInt32(item["k"]), Convert.ToSingle(item["v"]));
            }

            // Only this list is cleared before loading; the dictionaries are not.
            requireAbilities.Clear();
            List<object> listRequireAbilities = data[T(SaveLoadItem.REQUIREABILITIES)] as List<object>;
            for (int iIdx = 0; listRequireAbilities != null && iIdx < listRequireAbilities.Count; iIdx++)
            {
                requireAbilities.Add(Convert.ToInt32(listRequireAbilities[iIdx]));
            }

            // Convert.ToInt32 turns a null value into 0, but a missing key in data is up to
            // CWDictionary's indexer.
            governmentActionTimes = Convert.ToInt32(data[T(SaveLoadItem.GOVERNMENTACTIONTIMES)]);
            copTimes = Convert.ToInt32(data[T(SaveLoadItem.COPTIMES)]);
            regionRequirementTimes = Convert.ToInt32(data[T(SaveLoadItem.REGIONREQUIREMENTTIMES)]);
            shelterBuildTimes = Convert.ToInt32(data[T(SaveLoadItem.SHELTERBUILDTIMES)]);
        }
    }
}
