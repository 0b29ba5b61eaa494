using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// One of the six regions of the globe, on its "MapNN" object. Each period its cities pollute,
    /// its research awareness and carbon-capture research move on, and the abilities learnt in it
    /// pay income that waits in a money pack until the player clicks the region.
    /// </summary>
    public class Region : MonoBehaviour, ISerializableData
    {
        private enum SaveLoadItem
        {
            RESEARCHAWARENESS = 0,
            BIORESEARCH,
            BIORESEARCHDELTA,
            POLLUTION,
            CURRENCYNOTCOLLECT,
            SHOWTIME,
            POTENTIALAWARENESS,
            COMBOPROFIT,
            COMBOCARBON,
            SHELTERCITIES,
            SOURCES,
            CURRENCYAWARENESS
        }

        #region Model parts
        public int regionId;
        public Dictionary<int, SourceNode> sourceNodeDictionary = new Dictionary<int, SourceNode>();
        public List<DamageNode> damageNodes = new List<DamageNode>();
        public List<GameObject> regionBoundaryList = new List<GameObject>();
        public List<GameObject> regionMeshList = new List<GameObject>();
        public GameObject linkPointObject;
        public GameObject moneyPointObject;
        public MoneyPackVFX moneyPackVFX;
        public MoneyPackVFX moneyPackRing;
        /// <summary>
        /// Culture link lines, keyed by their mesh resource name: the ones starting here, and the
        /// ones ending here.
        /// </summary>
        public Dictionary<string, GameObject> linkDic_cultural = new Dictionary<string, GameObject>();
        public Dictionary<string, GameObject> revLinkDic_cultural = new Dictionary<string, GameObject>();
        #endregion

        #region Period values
        public List<CurrencyAwarenessData> currencyAwarenessDatas = new List<CurrencyAwarenessData>();
        /// <summary>
        /// Extra income and carbon per period from ability combos and world reactions.
        /// </summary>
        public List<int> comboProfitList = new List<int>();
        public List<float> comboCarbonlist = new List<float>();
        /// <summary>
        /// Cities picked for the latest shelter reaction.
        /// </summary>
        public List<int> NewShelterCityList = new List<int>();
        public float ccsFromHud;
        public float ccsFromLab;

        protected GlobalTableStatic globalTable;
        protected float _researchAwarenessPoints;
        protected float _bioResearchPoints;
        protected float _bioResearchDeltaPoints;
        protected float _pollutionPoints;
        protected float _leoPollutionChangeValue;
        protected float _leoAwarenessChangeValue;
        protected float _currencyNotCollect;
        /// <summary>
        /// Periods since the money pack was last emptied.
        /// </summary>
        protected int _showTime;

        private RegionTableStatic _regionTable;
        private GameObject _moneyPack;
        private float _potentialAwareness;
        private bool _isSelected;
        #endregion

        #region Properties
        public float MaxAwareness { get { return _regionTable.MaxAwareness; } }
        public float leoPollutionChangeValue { get { return _leoPollutionChangeValue; } }
        public float leoAwarenessChangeValue { get { return _leoAwarenessChangeValue; } }
        public float RegionBioResearchPoints { get { return _bioResearchPoints; } }
        public float BioResearchDeltaPoints { get { return _bioResearchDeltaPoints; } }

        /// <summary>
        /// Research awareness as a share of the maximum (0..1).
        /// </summary>
        public float GetAwarenessPercent { get { return MaxAwareness > 0f ? _researchAwarenessPoints / MaxAwareness : 0f; } }

        /// <summary>
        /// Awareness still to come from the abilities paying out here.
        /// </summary>
        public float PotentialAwareness { get { return currencyAwarenessDatas.Count > 0 ? _potentialAwareness : 0f; } }

        public float RegionHealthPoint
        {
            get
            {
                float hp = 0f;
                foreach (SourceNode source in sourceNodeDictionary.Values)
                    hp += source.CityHealthPoint;
                return hp;
            }
        }

        public float RegionInitialHealthPoint
        {
            get
            {
                float hp = 0f;
                foreach (SourceNode source in sourceNodeDictionary.Values)
                    hp += source.CityInitHealthPoint;
                return hp;
            }
        }

        public int GetAliveCityCount
        {
            get
            {
                int count = 0;
                foreach (SourceNode source in sourceNodeDictionary.Values)
                    if (!source.GetIsDestroyed()) count++;
                return count;
            }
        }
        #endregion

        #region Initialize and Reset
        /// <summary>
        /// Runs once the whole Earth model is parsed: reads the tables and builds the culture link
        /// lines to the other regions.
        /// </summary>
        public void Initialize()
        {
            globalTable = Singleton<StaticDataManager>.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);
            _regionTable = Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(regionId);
            List<int> targets;
            if (!RegionLinkStatic.GetRegionCulturalLinkDic().TryGetValue(regionId, out targets))
                return;
            foreach (int target in targets)
            {
                Region begin = WorldManager.Instance[Mathf.Min(regionId, target)];
                Region end = WorldManager.Instance[Mathf.Max(regionId, target)];
                string lineName = string.Format("Mesh/Bidirection/mesh_b{0}_e{1}", Mathf.Min(regionId, target), Mathf.Max(regionId, target));
                if (target == regionId || begin == null || end == null || begin.linkDic_cultural.ContainsKey(lineName))
                    continue;
                GameObject prefab = Resources.Load(lineName, typeof(GameObject)) as GameObject;
                if (prefab == null)
                    continue;
                GameObject line = Instantiate(prefab);
                line.transform.SetParent(WorldManager.Instance.GetLinkLineRoot().transform, true);
                line.AddComponent<RegionLinkLine>().Initialize(regionId, target, lineName);
                line.SetActive(false);
                begin.linkDic_cultural.Add(lineName, line);
                end.revLinkDic_cultural.Add(lineName, line);
            }
        }

        public void Reset()
        {
            _researchAwarenessPoints = 0f;
            _bioResearchPoints = 0f;
            _bioResearchDeltaPoints = 0f;
            _pollutionPoints = 0f;
            _leoPollutionChangeValue = 0f;
            _leoAwarenessChangeValue = 0f;
            _currencyNotCollect = 0f;
            _potentialAwareness = 0f;
            _showTime = 0;
            ccsFromHud = 0f;
            ccsFromLab = 0f;
            currencyAwarenessDatas.Clear();
            comboProfitList.Clear();
            comboCarbonlist.Clear();
            NewShelterCityList.Clear();
            _isSelected = false;
            _ShowHideMoneyPack(false, true);
        }

        /// <summary>
        /// Puts the money pack prefab on the money point, hidden until there is income to collect.
        /// </summary>
        public void InitMoneyPackVFX_Icon()
        {
            if (WorldManager.Instance.moneyPackPrefab == null)
                return;
            _moneyPack = Instantiate(WorldManager.Instance.moneyPackPrefab, moneyPointObject.transform.position, moneyPointObject.transform.rotation);
            _moneyPack.transform.SetParent(moneyPointObject.transform, true);
            MoneyPackVFX[] parts = _moneyPack.GetComponentsInChildren<MoneyPackVFX>(true);
            moneyPackVFX = parts.Length > 0 ? parts[0] : null;
            moneyPackRing = parts.Length > 1 ? parts[1] : null;
            _moneyPack.SetActive(false);
        }
        #endregion

        #region Period update
        /// <summary>
        /// One period: pollution, awareness and research, then income, then the cities.
        /// </summary>
        public void OnUpdatePerPeriod()
        {
            _UpdateRegionPollutionAndAwareness();
            _UpdateCurrencyAwareness();
            foreach (SourceNode source in sourceNodeDictionary.Values)
                source.OnUpdatePerPeriod();
        }

        /// <summary>
        /// Each living city emits its own carbon (once any polluting ability is learnt) plus what
        /// the learnt product abilities add for its population and what the trade abilities
        /// importing here ship along their lines. A Leo staying in a city
        /// cleans it or raises the region's awareness, by his action mode; the cleaning wears off
        /// once he leaves, the slower the more aware the region is. Carbon-capture research then
        /// grows with the awareness budget.
        /// </summary>
        protected virtual void _UpdateRegionPollutionAndAwareness()
        {
            _pollutionPoints = 0f;
            _bioResearchDeltaPoints = 0f;
            if (GetRegionDestroyed())
                return;
            WorldManager wm = WorldManager.Instance;
            AbilityManager am = AbilityManager.Instance;
            LearntAbility rumor;
            float leoReduce = am.LearntRumorLeoAbilities.TryGetValue(regionId, out rumor) ? rumor.leoReduce : 0f;
            // Leo's strength by his phase (other phases keep the last values).
            float[] leoCarbon = { 0f, globalTable.LeoDecreaseCarbonP1, globalTable.LeoDecreaseCarbonP2, globalTable.LeoDecreaseCarbonP3 };
            float[] leoAwareness = { 0f, globalTable.LeoIncreaseResearchAwarenessP1, globalTable.LeoIncreaseResearchAwarenessP2, globalTable.LeoIncreaseResearchAwarenessP3 };
            int phase = wm.PM_LeoCurrentPhase;
            if (phase == 0)
            {
                _leoPollutionChangeValue = 0f;
                _leoAwarenessChangeValue = 0f;
            }
            else if (phase > 0 && phase <= 3)
            {
                _leoPollutionChangeValue = leoCarbon[phase] - leoReduce * globalTable.LeoCarbonUiShow;
                _leoAwarenessChangeValue = leoAwareness[phase] - leoReduce * globalTable.LeoAwarenessUiShow;
            }

            float popModifier = 0f;
            float increase = 0f;
            LearntAbility ability;
            if (am.LearntProductAbilities.TryGetValue(regionId, out ability))
            {
                popModifier += ability.pollutionPopulationModifier;
                increase += ability.pollutionIncrease;
            }
            if (am.LearntImpExpAbilities.TryGetValue(regionId, out ability))
            {
                popModifier += ability.pollutionPopulationModifier;
                increase += ability.pollutionIncrease + ability.pollutionExport;
            }
            bool emitting = wm.GetAnyPollutionAbilityLearned();
            foreach (SourceNode source in sourceNodeDictionary.Values)
            {
                if (source.GetIsDestroyed())
                    continue;
                source.PollutionPoints = (emitting ? wm.GetCarbonGrowthPerTurn(source.m_sourceId) : 0f) + source.CityHealthPoint * popModifier + increase;
                bool leoHere = CharacterManager.Instance.LeoList.Exists(leo => leo.ActiveState > 0 && leo.IsLeoTakeEffectOnCity(source.m_sourceId));
                if (leoHere && wm.PM_LeoActionMode == 1)
                {
                    source.LeoDecreasePollutionNumber = Mathf.Min(source.LeoDecreasePollutionNumber + _leoPollutionChangeValue, source.LeoCanDecreasePollutionPoints);
                }
                else if (!leoHere && source.LeoDecreasePollutionNumber > 0f)
                {
                    source.LeoDecreasePollutionNumber = Mathf.Max(0f, source.LeoDecreasePollutionNumber - globalTable.CarbonRecoverSpeed * (MaxAwareness - _researchAwarenessPoints) / MaxAwareness);
                }
                if (leoHere && (wm.PM_LeoActionMode == 2 || wm.PM_LeoActionMode == 4))
                {
                    _IncreaseResearchAwareness(_leoAwarenessChangeValue);
                }
                _pollutionPoints += source.PollutionPoints;
            }
            foreach (float carbon in comboCarbonlist)
                _pollutionPoints += carbon;

            float researchRate = 1f;
            if (am.LearntAwarenessReduce.TryGetValue(regionId, out ability))
                researchRate = Mathf.Clamp01(1f - ability.researchAwarenessReduce);
            ccsFromHud = GetCCSProgressStatsForHUD() * researchRate * Mathf.Clamp01(1f - wm.ReduceCCSBySkills);
            ccsFromLab = wm.PM_CCSIncreaseFromLabs;
            if (!wm.IsSequenceStart && (_bioResearchPoints > 0f || globalTable.InitialBioccs > 0 || SequenceManager.Instance.IsCcsTutorialHappened))
            {
                _bioResearchDeltaPoints = ccsFromHud + ccsFromLab;
                _bioResearchPoints = Mathf.Max(0f, _bioResearchPoints + _bioResearchDeltaPoints);
            }
        }

        /// <summary>
        /// Pays this period's share of each learnt ability's profit into the money pack and its
        /// awareness into the region; finished entries are dropped.
        /// </summary>
        protected virtual void _UpdateCurrencyAwareness()
        {
            float increase = 0f;
            for (int i = currencyAwarenessDatas.Count - 1; i >= 0; i--)
            {
                CurrencyAwarenessData data = currencyAwarenessDatas[i];
                increase += data.UpdateProfit();
                float awareness = data.UpdateAwareness();
                _potentialAwareness -= awareness;
                _IncreaseResearchAwareness(awareness);
                if (data.IsFinishedChange())
                    currencyAwarenessDatas.RemoveAt(i);
            }
            foreach (int profit in comboProfitList)
                increase += profit;
            _currencyNotCollect += increase;
            if (moneyPackVFX != null)
                moneyPackVFX.OnUpdateRingSpeed(increase);
            _ShowHideMoneyPack(CanCollectCoin(), false);
            _showTime += 1;
        }
        #endregion

        #region Abilities and awareness
        /// <summary>
        /// A learnt ability starts paying profit and awareness here, a share per period.
        /// </summary>
        public void AddContinuesPollutionAwareness(int id, float profitOneTurn, int profitTotal, float awarenessOneTurn, float awarenessTotal)
        {
            currencyAwarenessDatas.Add(new CurrencyAwarenessData(id, profitOneTurn, profitTotal, awarenessOneTurn, awarenessTotal));
            _potentialAwareness += awarenessTotal;
            SkillType type = AbilityManager.Instance.AbilityDictionary[id].skillType;
            if (type == SkillType.PRODUCT || type == SkillType.IMPORT_EXPORT)
                WorldManager.Instance.SetAnyPollutionAbilityLearned(true);
        }

        /// <summary>
        /// Adds awareness, kept within 0..MaxAwareness, and updates the outlines that show it. A
        /// destroyed region, or a rise while an ability holds awareness back, changes nothing.
        /// </summary>
        public void _IncreaseResearchAwareness(float updateAwareness)
        {
            if (GetRegionDestroyed() || (updateAwareness > 0f && WorldManager.Instance.IsInAwarenessPreventCountDown(regionId)))
                return;
            _researchAwarenessPoints = Mathf.Clamp(_researchAwarenessPoints + updateAwareness, 0f, MaxAwareness);
            WorldManager.Instance.UpdateFogDisplayFromAwareness();
        }

        /// <summary>
        /// A rumour ability takes this much awareness away (its table value is negative).
        /// </summary>
        public void ReduceAwareness(float awarenessTotal)
        {
            _researchAwarenessPoints = Mathf.Max(0f, _researchAwarenessPoints - Mathf.Abs(awarenessTotal));
            WorldManager.Instance.UpdateFogDisplayFromAwareness();
        }

        /// <summary>
        /// The profit, carbon and awareness shares (0..1) shown for the region's first product
        /// ability on the start-region panel.
        /// </summary>
        public void GetFirstSkillPercentage(ref float profitPercent, ref float carbonPercent, ref float awarenessPercent)
        {
            List<AbilityCollectionStatic> rows = Singleton<StaticDataManager>.Instance.Filter<AbilityCollectionStatic>(
                row => row.BelongRegion == regionId && row.SkillType == (int)SkillType.PRODUCT);
            if (rows.Count == 0)
                return;
            rows.Sort((a, b) => a.Id.CompareTo(b.Id));
            profitPercent = rows[0].ProfitShow;
            carbonPercent = rows[0].CarbonShow;
            awarenessPercent = rows[0].AwarenessShow;
        }
        #endregion

        #region Figures
        public bool GetRegionDestroyed()
        {
            return RegionHealthPoint <= 0f;
        }

        public float GetRegionPollutionPoints()
        {
            return _pollutionPoints;
        }

        /// <summary>
        /// The most the region's cities can emit per period (their Final_Pollution added up).
        /// </summary>
        public float GetRegionTotalPollutionPoints()
        {
            float total = 0f;
            foreach (SourceNode source in sourceNodeDictionary.Values)
                total += source.sourceTable.FinalPollution;
            return total;
        }

        public float GetRegionResearchAwarenessPoints()
        {
            return _researchAwarenessPoints;
        }

        /// <summary>
        /// Awareness as a share of the maximum, for the HUD bars.
        /// </summary>
        public float GetAwarenessStatsForHUD()
        {
            return GetAwarenessPercent;
        }

        /// <summary>
        /// Carbon-capture research this region funds per period: one budget per
        /// Per_Budget_Research_Awareness of awareness plus its initial budget, times the phase's
        /// modifier.
        /// </summary>
        public float GetCCSProgressStatsForHUD()
        {
            if (GetRegionDestroyed())
                return 0f;
            GamePhase phase = WorldManager.Instance.CurrentGamePhase;
            float modify = phase == GamePhase.Phase2 ? globalTable.P2PerBudgetModify
                : (phase == GamePhase.Phase3 || phase == GamePhase.Phase4) ? globalTable.P3PerBudgetModify : globalTable.P1PerBudgetModify;
            return (Mathf.FloorToInt(_researchAwarenessPoints / globalTable.PerBudgetResearchAwareness) + _regionTable.InitialResearchBudget) * modify;
        }

        public int GetLeoLabCount()
        {
            int count = 0;
            foreach (int cityId in WorldManager.Instance.PM_GetLeoLabList())
                if (sourceNodeDictionary.ContainsKey(cityId)) count++;
            return count;
        }
        #endregion

        #region Money pack
        public bool CanCollectCoin()
        {
            return _currencyNotCollect >= WorldManager.Instance.OneCoinValue;
        }

        /// <summary>
        /// Turns the waiting income into coins (one per OneCoinValue) that fly from a city and pay
        /// the player; the remainder keeps waiting.
        /// </summary>
        public void OnCollectCurrency()
        {
            WorldManager wm = WorldManager.Instance;
            int coinCount = Mathf.FloorToInt(_currencyNotCollect / wm.OneCoinValue);
            if (coinCount <= 0)
                return;
            SourceNode coinCity = null;
            foreach (SourceNode source in sourceNodeDictionary.Values)
                if (coinCity == null || (coinCity.GetIsDestroyed() && !source.GetIsDestroyed()))
                    coinCity = source;
            _currencyNotCollect -= coinCount * wm.OneCoinValue;
            wm.ManuallyCreateCoin(regionId, coinCount, coinCity.m_sourceId);
            wm.DealWithCoinForFirstSkill(regionId);
            _ShowHideMoneyPack(CanCollectCoin(), true);
        }

        /// <summary>
        /// Shows or hides the money pack; resetTime restarts the count of periods it has waited.
        /// </summary>
        protected void _ShowHideMoneyPack(bool isShow, bool resetTime)
        {
            if (_moneyPack != null)
                _moneyPack.SetActive(isShow);
            if (resetTime)
                _showTime = 0;
        }
        #endregion

        #region Shelters
        /// <summary>
        /// Picks up to shelterNumber living cities without a shelter, favouring them by the
        /// WorldManager weights for their health share and their population.
        /// </summary>
        public void ChooseShelterCities(int shelterNumber)
        {
            WorldManager wm = WorldManager.Instance;
            NewShelterCityList.Clear();
            List<SourceNode> candidates = new List<SourceNode>();
            foreach (SourceNode source in sourceNodeDictionary.Values)
                if (!source.GetIsDestroyed() && !source.IsShelterBuilt && source.ShelterCountDown <= 0)
                    candidates.Add(source);
            while (NewShelterCityList.Count < shelterNumber && candidates.Count > 0)
            {
                List<float> weights = new List<float>();
                float total = 0f;
                foreach (SourceNode source in candidates)
                {
                    float ratio = source.CityHealthPoint / source.CityInitHealthPoint;
                    float weight = (ratio < 1f / 3f ? wm.shelterWeightForHPRatio_Low : ratio < 2f / 3f ? wm.shelterWeightForHPRatio_Mid : wm.shelterWeightForHPRatio_High)
                        + (source.CityHealthPoint <= wm.CityState1 ? wm.shelterWeightForHPValue_Low : source.CityHealthPoint <= wm.CityState2 ? wm.shelterWeightForHPValue_Mid : wm.shelterWeightForHPValue_High);
                    weights.Add(Mathf.Max(0f, weight));
                    total += Mathf.Max(0f, weight);
                }
                int pick = 0;
                float roll = UnityEngine.Random.Range(0f, total);
                if (total <= 0f)
                    pick = UnityEngine.Random.Range(0, candidates.Count);
                else
                    while (pick < candidates.Count - 1 && roll >= weights[pick]) roll -= weights[pick++];
                NewShelterCityList.Add(candidates[pick].m_sourceId);
                candidates.RemoveAt(pick);
            }
        }

        /// <summary>
        /// Starts building shelters in the chosen cities; each takes Shelter_Build_Time periods.
        /// </summary>
        public void BuildShelterInCities()
        {
            foreach (int cityId in NewShelterCityList)
            {
                SourceNode source;
                if (sourceNodeDictionary.TryGetValue(cityId, out source) && !source.GetIsDestroyed())
                    source.StartBuildShelter();
            }
        }
        #endregion

        #region Outline
        public void SetRegionSelected(bool isSelected)
        {
            _isSelected = isSelected;
            UpdateBoundaryVisualEffects();
        }

        /// <summary>
        /// Gives the outline the material of the region's side: dead, the player's (start region or
        /// a learnt product), Leo's (he stays here) or neutral, in its selected variant when
        /// selected.
        /// </summary>
        public void UpdateBoundaryVisualEffects()
        {
            Dictionary<WorldManager.EOutlineMat, Material> materials = WorldManager.Instance.GetOutlineDictionary();
            if (materials == null)
                return;
            WorldManager.EOutlineMat state = WorldManager.EOutlineMat.NEUTRAL;
            if (GetRegionDestroyed())
                state = WorldManager.EOutlineMat.DEAD;
            else if (WorldManager.Instance.StartRegionId == regionId || AbilityManager.Instance.LearntProductAbilities.ContainsKey(regionId))
                state = WorldManager.EOutlineMat.DEVIL;
            else if (CharacterManager.Instance.LeoList.Exists(leo => leo.ActiveState > 0 && leo.GetStayRegionId() == regionId))
                state = WorldManager.EOutlineMat.LEO;
            Material material = materials[_isSelected ? state + 1 : state];
            foreach (GameObject boundary in regionBoundaryList)
            {
                Renderer outline = boundary.GetComponent<Renderer>();
                if (outline != null)
                    outline.sharedMaterial = material;
            }
        }

        /// <summary>
        /// Makes the outline as opaque as the region is aware.
        /// </summary>
        public void UpdateBoundaryTransparency()
        {
            foreach (GameObject boundary in regionBoundaryList)
            {
                Renderer outline = boundary.GetComponent<Renderer>();
                if (outline == null || outline.material == null)
                    continue;
                Color color = outline.material.color;
                color.a = Mathf.Clamp01(GetAwarenessPercent);
                outline.material.color = color;
            }
        }
        #endregion

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.RESEARCHAWARENESS)] = _researchAwarenessPoints;
            data[T(SaveLoadItem.BIORESEARCH)] = _bioResearchPoints;
            data[T(SaveLoadItem.BIORESEARCHDELTA)] = _bioResearchDeltaPoints;
            data[T(SaveLoadItem.POLLUTION)] = _pollutionPoints;
            data[T(SaveLoadItem.CURRENCYNOTCOLLECT)] = _currencyNotCollect;
            data[T(SaveLoadItem.SHOWTIME)] = _showTime;
            data[T(SaveLoadItem.POTENTIALAWARENESS)] = _potentialAwareness;
            data[T(SaveLoadItem.COMBOPROFIT)] = new List<int>(comboProfitList);
            data[T(SaveLoadItem.COMBOCARBON)] = new List<float>(comboCarbonlist);
            data[T(SaveLoadItem.SHELTERCITIES)] = new List<int>(NewShelterCityList);
            List<object> sources = new List<object>();
            foreach (KeyValuePair<int, SourceNode> pair in sourceNodeDictionary)
            {
                Dictionary<string, object> kv = new Dictionary<string, object>();
                kv["K"] = pair.Key;
                kv["V"] = pair.Value.Serialize(context);
                sources.Add(kv);
            }
            data[T(SaveLoadItem.SOURCES)] = sources;
            data[T(SaveLoadItem.CURRENCYAWARENESS)] = currencyAwarenessDatas.ConvertAll(pay => pay.Serialize(context));
            return data;
        }

        /// <summary>
        /// Restores the figures, the cities and the pay-out of abilities still running.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            _researchAwarenessPoints = Convert.ToSingle(data[T(SaveLoadItem.RESEARCHAWARENESS)]);
            _bioResearchPoints = Convert.ToSingle(data[T(SaveLoadItem.BIORESEARCH)]);
            _bioResearchDeltaPoints = Convert.ToSingle(data[T(SaveLoadItem.BIORESEARCHDELTA)]);
            _pollutionPoints = Convert.ToSingle(data[T(SaveLoadItem.POLLUTION)]);
            _currencyNotCollect = Convert.ToSingle(data[T(SaveLoadItem.CURRENCYNOTCOLLECT)]);
            _showTime = Convert.ToInt32(data[T(SaveLoadItem.SHOWTIME)]);
            _potentialAwareness = Convert.ToSingle(data[T(SaveLoadItem.POTENTIALAWARENESS)]);
            comboProfitList.Clear();
            comboCarbonlist.Clear();
            NewShelterCityList.Clear();
            foreach (object value in data[T(SaveLoadItem.COMBOPROFIT)] as List<object> ?? new List<object>())
                comboProfitList.Add(Convert.ToInt32(value));
            foreach (object value in data[T(SaveLoadItem.COMBOCARBON)] as List<object> ?? new List<object>())
                comboCarbonlist.Add(Convert.ToSingle(value));
            foreach (object value in data[T(SaveLoadItem.SHELTERCITIES)] as List<object> ?? new List<object>())
                NewShelterCityList.Add(Convert.ToInt32(value));
            currencyAwarenessDatas.Clear();
            foreach (object value in data[T(SaveLoadItem.CURRENCYAWARENESS)] as List<object> ?? new List<object>())
                currencyAwarenessDatas.Add(new CurrencyAwarenessData(new CWDictionary<string, object>(value as Dictionary<string, object>)));
            foreach (object item in data[T(SaveLoadItem.SOURCES)] as List<object> ?? new List<object>())
            {
                Dictionary<string, object> kv = item as Dictionary<string, object>;
                SourceNode source;
                if (sourceNodeDictionary.TryGetValue(Convert.ToInt32(kv["K"]), out source))
                    source.Deserialize(context, new CWDictionary<string, object>(kv["V"] as Dictionary<string, object>));
            }
            _ShowHideMoneyPack(CanCollectCoin(), false);
        }
        #endregion
    }
}
