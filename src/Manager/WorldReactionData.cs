using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;

namespace Assets.Script.Manager
{
    /// <summary>
    /// One world reaction against the player: its figures come from a WorldReactionTableStatic
    /// row; a running one also has a countdown, the city that holds it and, once over, its result.
    /// A COP vote fails when its host city falls and passes at the end if world awareness reaches
    /// completeAwareness (percent); a government action or shelter does the same with its region's
    /// awareness; a region requirement passes when the player learns the abilities it asks for.
    /// </summary>
    public class WorldReactionData
    {
        public enum ResultType
        {
            NONE,
            SUCCESS,
            FAIL,
        }

        private enum SaveLoadItem
        {
            ID,
            AFFECTREGIONID,
            HOLDCITYID,
            COUNTDOWNTURN,
            MODIFYABLITIES,
        }

        #region Static properties
        public int Id;
        public WorldReactionType type;
        public int affectRegionId;
        public int shelterRegionId;
        public int reduceCarbonRegionId;
        public string locGroupName;
        public string locTitleStart;
        public string locContentStart;
        public int pictureStart;
        public int hostExpressionStart;
        public string locTitleComplete;
        public string locContentComplete;
        public int pictureComplete;
        public int hostExpressionComplete;
        public string locTitleCancel;
        public string locContentCancel;
        public int pictureCancel;
        public int hostExpressionCancel;
        public string locTitleDestroy;
        public string locContentDestroy;
        public int pictureDestroy;
        public int hostExpressionDestroy;
        /// <summary>
        /// Region awareness (percent) a government action needs to start.
        /// </summary>
        public float triggerAwareness;
        /// <summary>
        /// Awareness (percent) the reaction needs at the end of its countdown to pass.
        /// </summary>
        public float completeAwareness;
        public float maxCountdown;
        /// <summary>
        /// Abilities it bans or re-prices; a copy, so a running reaction may drop some.
        /// </summary>
        public List<int> modifyAblities;
        public int banFlag;
        public float carbonModifier;
        public float awarenessModifier;
        public short priceModifier;
        public float pricePercent;
        public short profitModifier;
        public float profitPercent;
        public int totalProfitModifier;
        public float reduceRegionCarbonIncrease;
        public int shelterNumber;
        public Dictionary<WorldReactionModifiedType, float> globalModifier;
        #endregion

        #region Running state
        /// <summary>
        /// Periods left; it starts at maxCountdown.
        /// </summary>
        public int countdownTurn;
        /// <summary>
        /// City that holds the reaction (a COP's host); 0 for none.
        /// </summary>
        public int holdCityId;
        public ResultType result = ResultType.NONE;
        #endregion

        private WorldReactionTableStatic _table;

        /// <summary>
        /// Takes the figures of a table row; the type is the hundreds of its reaction code.
        /// </summary>
        public void initializeStaticProperty(WorldReactionTableStatic staticData)
        {
            _table = staticData;
            Id = staticData.Id;
            type = (WorldReactionType)(staticData.WorldReactionType / 100);
            affectRegionId = staticData.AffectRegionId;
            shelterRegionId = staticData.ShelterRegionId;
            reduceCarbonRegionId = staticData.ReduceCarbonRegionId;
            locGroupName = staticData.LocGroupName;
            locTitleStart = staticData.LocTitleStart;
            locContentStart = staticData.LocContentStart;
            pictureStart = staticData.PictureStart;
            hostExpressionStart = staticData.HostExpressionStart;
            locTitleComplete = staticData.LocTitleComplete;
            locContentComplete = staticData.LocContentComplete;
            pictureComplete = staticData.PictureComplete;
            hostExpressionComplete = staticData.HostExpressionComplete;
            locTitleCancel = staticData.LocTitleCancel;
            locContentCancel = staticData.LocContentCancel;
            pictureCancel = staticData.PictureCancel;
            hostExpressionCancel = staticData.HostExpressionCancel;
            locTitleDestroy = staticData.LocTitleDestroy;
            locContentDestroy = staticData.LocContentDestroy;
            pictureDestroy = staticData.PictureDestroy;
            hostExpressionDestroy = staticData.HostExpressionDestroy;
            triggerAwareness = staticData.TriggerAwareness;
            completeAwareness = staticData.CompleteAwareness;
            maxCountdown = staticData.MaxCountdown;
            modifyAblities = staticData.ModifyAbilities == null ? new List<int>() : new List<int>(staticData.ModifyAbilities);
            banFlag = staticData.BanFlag;
            carbonModifier = staticData.CarbonModifier;
            awarenessModifier = staticData.AwarenessModifier;
            priceModifier = staticData.PriceModifier;
            pricePercent = staticData.PricePercent;
            profitModifier = staticData.ProfitModifier;
            profitPercent = staticData.ProfitPercent;
            totalProfitModifier = staticData.TotalProfitModifier;
            reduceRegionCarbonIncrease = staticData.ReduceRegionCarbonIncrease;
            shelterNumber = staticData.ShelterNumber;
            globalModifier = new Dictionary<WorldReactionModifiedType, float>();
            countdownTurn = (int)maxCountdown;
            holdCityId = 0;
            result = ResultType.NONE;
        }

        /// <summary>
        /// Starts a new reaction from a template of reactionDictionaryByType.
        /// </summary>
        public void initializeStaticProperty(WorldReactionData staticData)
        {
            initializeStaticProperty(staticData._table);
        }

        /// <summary>
        /// One period passes.
        /// </summary>
        public void UpdatePerPeriod()
        {
            if (countdownTurn > 0)
            {
                countdownTurn--;
            }
        }

        /// <summary>
        /// True once the reaction is over, with result set.
        /// </summary>
        public bool CheckComplete()
        {
            switch (type)
            {
                case WorldReactionType.COP_VOTE:
                case WorldReactionType.COP_SCENARIO3:
                    {
                        SourceNode city = WorldManager.Instance.GetSourceNode(holdCityId);
                        if (city == null || city.GetIsDestroyed())
                        {
                            return _Finish(false);
                        }
                        float maxAwareness = WorldManager.Instance.MaxAwarenessPoints;
                        float worldAwareness = maxAwareness > 0f ? WorldManager.Instance.AwarenessPoints / maxAwareness : 0f;
                        return countdownTurn <= 0 && _Finish(worldAwareness * 100f >= completeAwareness);
                    }
                case WorldReactionType.GOVERNMENT_ACTION:
                    {
                        Region region = _LivingRegion(affectRegionId);
                        if (region == null)
                        {
                            return _Finish(false);
                        }
                        return countdownTurn <= 0 && _Finish(region.GetAwarenessPercent * 100f >= completeAwareness);
                    }
                case WorldReactionType.BUILD_SHELTER:
                    {
                        Region region = _LivingRegion(shelterRegionId);
                        if (region == null)
                        {
                            return _Finish(false);
                        }
                        return countdownTurn <= 0 && _Finish(region.GetAwarenessPercent * 100f > completeAwareness);
                    }
                case WorldReactionType.REGION_REQUIREMENT:
                    {
                        if (_LivingRegion(affectRegionId) == null)
                        {
                            return _Finish(false);
                        }
                        int learnt = 0;
                        for (int i = 0; i < modifyAblities.Count; i++)
                        {
                            if (AbilityManager.Instance.LearntAbilities.Contains(modifyAblities[i]))
                            {
                                learnt++;
                            }
                        }
                        if (modifyAblities.Count > 0 && learnt == modifyAblities.Count)
                        {
                            return _Finish(true);
                        }
                        return countdownTurn <= 0 && _Finish(modifyAblities.Count == 0 || learnt > 0);
                    }
                default:
                    return countdownTurn <= 0 && _Finish(true);
            }
        }

        /// <summary>
        /// Adds a passed government action to the top-news history of its region and the world.
        /// </summary>
        public void AddGAToTopNews()
        {
            List<string> names = new List<string>();
            names.Add("LOC_UI_Ability_Tab_Abbr_" + affectRegionId);
            names.Add(locGroupName);
            WorldManager.Instance.AddToTopNewsList(affectRegionId, names, ENewsType.A, ENamePosition.BEHIND, ELocType.GOVERNMENT_ACTION, ENewsArea.BOTH, TimeManager.Instance.GameTime);
        }

        /// <summary>
        /// Sets the result. A reaction that passes with a payout but no holding city is held by
        /// the first living city of its region, where the coins are shown.
        /// </summary>
        private bool _Finish(bool success)
        {
            result = success ? ResultType.SUCCESS : ResultType.FAIL;
            if (success && totalProfitModifier != 0 && holdCityId == 0)
            {
                Region region = _LivingRegion(affectRegionId);
                if (region != null)
                {
                    foreach (SourceNode city in region.sourceNodeDictionary.Values)
                    {
                        if (!city.GetIsDestroyed())
                        {
                            holdCityId = city.m_sourceId;
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The region, or null when it is gone or destroyed.
        /// </summary>
        private static Region _LivingRegion(int regionId)
        {
            Region region = WorldManager.Instance.TryGetRegionByRegionId(regionId);
            return region == null || region.GetRegionDestroyed() ? null : region;
        }

        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Saves the table id and what may differ from the row; the rest is read back from it.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.ID)] = Id;
            data[T(SaveLoadItem.AFFECTREGIONID)] = affectRegionId;
            data[T(SaveLoadItem.HOLDCITYID)] = holdCityId;
            data[T(SaveLoadItem.COUNTDOWNTURN)] = countdownTurn;
            data[T(SaveLoadItem.MODIFYABLITIES)] = new List<int>(modifyAblities);
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            Id = Convert.ToInt32(data[T(SaveLoadItem.ID)]);
            initializeStaticProperty(StaticDataManager.Instance.Get<WorldReactionTableStatic>(Id));
            affectRegionId = Convert.ToInt32(data[T(SaveLoadItem.AFFECTREGIONID)]);
            holdCityId = Convert.ToInt32(data[T(SaveLoadItem.HOLDCITYID)]);
            countdownTurn = Convert.ToInt32(data[T(SaveLoadItem.COUNTDOWNTURN)]);
            IList abilities = data[T(SaveLoadItem.MODIFYABLITIES)] as IList;
            modifyAblities.Clear();
            for (int i = 0; abilities != null && i < abilities.Count; i++)
            {
                modifyAblities.Add(Convert.ToInt32(abilities[i]));
            }
        }
    }
}
