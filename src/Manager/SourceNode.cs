using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Skill;
using Assets.Script.UI;
using Assets.Script.Utilities;

namespace Assets.Script.Manager
{
    /// <summary>
    /// A city on the globe, on its "MapRR_NN_source" object: its population (health points), the
    /// carbon it emits, the disasters and events on it, its shelter, its fog and its building
    /// icons. The region sets its pollution each period; disasters damage it.
    /// </summary>
    public class SourceNode : MonoBehaviour
    {
        private enum SaveLoadItem
        {
            HEALTH = 0,
            INITHEALTH,
            POLLUTION,
            LEODECREASE,
            SHELTERCOUNTDOWN,
            SHELTERBUILT,
            RIOT,
            HUMANCONFLICT,
            FINALDISASTER,
            LASTDAMAGETIME,
            EVENTS
        }

        /// <summary>
        /// Share of its starting population a city gains at each population growth.
        /// </summary>
        public float populationGrowthRate = 0.1f;
        /// <summary>
        /// Share of a disaster's damage that still hurts a city with a shelter.
        /// </summary>
        public float shelterDamageRate = 0.5f;

        public int m_sourceId;
        public RegionCityStatic sourceTable;
        public Region BelongedRegion;
        public int BelongBlock;
        public long CityHealthPoint;
        public float CityInitHealthPoint;
        public float LeoDecreasePollutionNumber;
        /// <summary>
        /// Unique ids of the disasters over the city now.
        /// </summary>
        public List<int> CityDisasterList = new List<int>();
        public List<CityEventType> CityEventTypeList = new List<CityEventType>();
        public EDisasterType FinalDisasterType;
        public bool HumanConflictInfluenced;
        public bool IsShelterBuilt;
        public bool RiotGenerated;
        public int ShelterCountDown;
        public int LastDamageByDisasterTime;
        public PollutionBehaviour pollutionBehaviour;
        public CO2EffectBehaviour CO2EffectBehaviour;
        public GameObject fogPrefab;
        public Dictionary<string, GameObject> fogPrefabDictionary = new Dictionary<string, GameObject>();
        public List<Transform> fogTransDictionary = new List<Transform>();

        private float _pollutionPoints;
        private Dictionary<long, GameObject> _cityIconDictionary = new Dictionary<long, GameObject>();

        /// <summary>
        /// Carbon emitted per period, less what Leo has cleaned.
        /// </summary>
        public float PollutionPoints
        {
            get { return Mathf.Max(0f, _pollutionPoints - LeoDecreasePollutionNumber); }
            set { _pollutionPoints = value; }
        }

        /// <summary>
        /// Leo can clean at most all the carbon the city emits.
        /// </summary>
        public float LeoCanDecreasePollutionPoints
        {
            get { return _pollutionPoints; }
        }

        #region Initialize and Reset
        /// <summary>
        /// Reads the city's row (id in m_sourceId); false when the city is not in the table.
        /// </summary>
        public bool Initialize()
        {
            sourceTable = Singleton<StaticDataManager>.Instance.Get<RegionCityStatic>(m_sourceId);
            if (sourceTable == null)
                return false;
            BelongBlock = sourceTable.BelongBlock;
            BelongedRegion = WorldManager.Instance[sourceTable.BelongRegion];
            CityInitHealthPoint = sourceTable.Population;
            pollutionBehaviour = gameObject.AddComponent<PollutionBehaviour>();
            CO2EffectBehaviour = gameObject.AddComponent<CO2EffectBehaviour>();
            return true;
        }

        public void Reset()
        {
            CityInitHealthPoint = sourceTable.Population;
            CityHealthPoint = sourceTable.Population;
            _pollutionPoints = 0f;
            LeoDecreasePollutionNumber = 0f;
            CityDisasterList.Clear();
            CityEventTypeList.Clear();
            FinalDisasterType = EDisasterType.NONE;
            HumanConflictInfluenced = false;
            IsShelterBuilt = false;
            RiotGenerated = false;
            ShelterCountDown = 0;
            LastDamageByDisasterTime = 0;
            foreach (GameObject icon in _cityIconDictionary.Values)
                icon.SetActive(true);
        }

        public void InsertInCityIconDictionary(long longIconKey, GameObject icon)
        {
            _cityIconDictionary[longIconKey] = icon;
        }
        #endregion

        #region Fog
        /// <summary>
        /// Adds a fog layer of the city; its scale follows the city's pollution.
        /// </summary>
        public void InitFogTransform(Transform node)
        {
            fogTransDictionary.Add(node);
            if (node.GetComponent<MeshRenderer>() != null)
                node.gameObject.AddComponent<FogAutoScale>().OnInit();
        }

        /// <summary>
        /// The shared fog mesh found for the city becomes one of its fog layers.
        /// </summary>
        public void InitFogMeshVerticeDistance()
        {
            if (fogPrefab != null && !fogTransDictionary.Contains(fogPrefab.transform))
                InitFogTransform(fogPrefab.transform);
        }

        /// <summary>
        /// Hides the fog and shrinks it to the lowest level.
        /// </summary>
        public void ResetFogStats()
        {
            foreach (Transform fog in fogTransDictionary)
            {
                FogAutoScale scale = fog.GetComponent<FogAutoScale>();
                if (scale != null)
                    scale.ScaleFogManually(WorldManager.Instance.fogLevelMin);
                fog.gameObject.SetActive(false);
            }
        }
        #endregion

        #region Figures
        public bool GetIsDestroyed()
        {
            return CityHealthPoint <= 0;
        }

        public int GetBelongRegionId()
        {
            return sourceTable.BelongRegion;
        }

        /// <summary>
        /// Emission as a share of the most the city can emit (0..1).
        /// </summary>
        public float GetCityPollutionPercent()
        {
            return sourceTable.FinalPollution > 0f ? Mathf.Clamp01(PollutionPoints / sourceTable.FinalPollution) : 0f;
        }
        #endregion

        #region Period update
        /// <summary>
        /// One period: the shelter being built gets closer, the fog grows toward the city's
        /// pollution level, and outside the tutorial a city that emits carbon makes a CO2 bubble
        /// every CO2_Bubble_Interval periods (GlobalTableStatic).
        /// </summary>
        public void OnUpdatePerPeriod()
        {
            if (GetIsDestroyed())
                return;
            GlobalTableStatic global = WorldManager.Instance.GlobalTable;
            if (PollutionPoints > 0f && ScenarioManager.Instance.CurrentScenarioType != EScenarioType.TUTORIAL
                && (TimeManager.Instance.gameTime + m_sourceId) % global.CO2BubbleInterval == 0)
            {
                EventManager.Instance.DispatchEvent(new CarbonBarbleGenerateEventArgs(m_sourceId));
                CO2EffectBehaviour.OnUpdateBubbleCloud(Mathf.CeilToInt(global.CO2BubbleToken * (1f + SkillMapManager.Instance.GetCarbonBubbleIncrease())));
            }
            if (ShelterCountDown > 0)
            {
                ShelterCountDown--;
                if (ShelterCountDown == 0)
                    IsShelterBuilt = true;
                SourceIcon icon = _GetIcon();
                if (icon != null)
                    icon.UpdateShelterVFX(ShelterCountDown);
            }
            float level = Mathf.Lerp(WorldManager.Instance.fogLevelMin, WorldManager.Instance.fogLevelMax, GetCityPollutionPercent());
            foreach (Transform fog in fogTransDictionary)
            {
                FogAutoScale scale = fog.GetComponent<FogAutoScale>();
                if (scale != null)
                    scale.ScaleFogAutomatically(level);
            }
        }

        /// <summary>
        /// Each population growth adds a share of the starting population to the city.
        /// </summary>
        public void UpdatePopulationWhenGrow()
        {
            int increase = Mathf.RoundToInt(CityInitHealthPoint * populationGrowthRate);
            CityInitHealthPoint += increase;
            CityHealthPoint += increase;
            SourceIcon icon = _GetIcon();
            if (icon != null)
                icon.PlayPopUpAnim(increase);
        }

        /// <summary>
        /// Starts building a shelter, ready after Shelter_Build_Time periods.
        /// </summary>
        public void StartBuildShelter()
        {
            ShelterCountDown = Mathf.Max(1, Mathf.RoundToInt(WorldManager.Instance.GlobalTable.ShelterBuildTime));
            SourceIcon icon = _GetIcon();
            if (icon != null)
                icon.StartBuildShelter();
        }
        #endregion

        #region Disasters
        /// <summary>
        /// The damage a disaster really deals: a shelter takes part of it (not of the sea's), and
        /// no more than the population left can die.
        /// </summary>
        public int GetRealDamage(int damage, EDisasterType disasterType)
        {
            float real = damage;
            if (IsShelterBuilt && disasterType != EDisasterType.SEALEVELRISING)
                real *= shelterDamageRate;
            return (int)Mathf.Min(Mathf.Max(0f, real), CityHealthPoint);
        }

        /// <summary>
        /// A disaster hits the city: it loses population, the region gains the awareness the hit
        /// raises (less what learnt abilities prevent), a heavy hit drives Leo out, and a city left
        /// without population is destroyed. disasterUniqueId is -1 when no disaster object hit.
        /// </summary>
        public void ApplyDisasterDamage(float damage, EDisasterType disasterType, int disasterUniqueId, int awarenessIncrease)
        {
            if (GetIsDestroyed())
                return;
            int realDamage = GetRealDamage(Mathf.RoundToInt(damage), disasterType);
            LearntAbility prevent;
            float awareness = awarenessIncrease;
            if (AbilityManager.Instance.LearntAwarenessPreventDisaster.TryGetValue(GetBelongRegionId(), out prevent))
                awareness *= Mathf.Clamp01(1f - prevent.disasterAwarenessReduce);
            BelongedRegion._IncreaseResearchAwareness(awareness);
            CityHealthPoint -= realDamage;
            LastDamageByDisasterTime = TimeManager.Instance.gameTime;
            if (disasterType == EDisasterType.RIOT || disasterType == EDisasterType.WAR)
                HumanConflictInfluenced = true;
            CharacterLeo leo = CharacterManager.Instance.Leo;
            if (realDamage >= WorldManager.Instance.DamageToExpelLeo && leo != null && leo.ActiveState > 0 && leo.StaySourceId == m_sourceId)
                CharacterManager.Instance.HideLeo();
            if (GetIsDestroyed())
                _OnDestroyed(disasterType);
        }

        /// <summary>
        /// Starts a riot in the city; false when it is destroyed or already rioting.
        /// </summary>
        public bool GenerateRiot()
        {
            if (GetIsDestroyed() || RiotGenerated || !WorldManager.Instance.GetBlockDictionary().ContainsKey(BelongBlock))
                return false;
            DisasterManager manager = DisasterManager.Instance;
            manager.CreateDisaster(EDisasterType.RIOT, transform.position, manager.GetDisasterSpreadRange(EDisasterType.RIOT),
                manager.GetDisasterSpreadReduce(EDisasterType.RIOT), -1, -1, BelongBlock, 1f, 1f);
            RiotGenerated = true;
            return true;
        }

        private void _OnDestroyed(EDisasterType disasterType)
        {
            CityHealthPoint = 0;
            FinalDisasterType = disasterType;
            _pollutionPoints = 0f;
            LeoDecreasePollutionNumber = 0f;
            foreach (Transform fog in fogTransDictionary)
                fog.gameObject.SetActive(false);
            foreach (GameObject cityIcon in _cityIconDictionary.Values)
                cityIcon.SetActive(false);
            WorldManager.Instance.PM_RemoveCityInLabList(m_sourceId);
            WorldManager_Scenario4 world4 = WorldManager.Instance as WorldManager_Scenario4;
            if (world4 != null)
                world4.RemoveCityFollower(m_sourceId);
            if (SkillMapManager.Instance.IsRetrieveDisasterTokenByDestroyCity())
                WorldManager.Instance.ManuallyCreateBubble(m_sourceId, 1);
            SourceIcon icon = _GetIcon();
            if (icon != null)
            {
                if (ShelterCountDown > 0 || IsShelterBuilt)
                    icon.StopBuildShelter();
                icon.OnCreateCityDestroyVFX();
            }
            ShelterCountDown = 0;
        }
        #endregion

        /// <summary>
        /// Coins fly up from the city for a payout that is paid elsewhere (one per OneCoinValue, at
        /// most ten).
        /// </summary>
        public void PlayGetCoint(int totalProfitModifier)
        {
            int coins = Mathf.Clamp(Mathf.CeilToInt(totalProfitModifier / WorldManager.Instance.OneCoinValue), 0, 10);
            for (int i = 0; i < coins; i++)
                SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.COIN_COLLECT_NORMAL).transform.position = transform.position;
        }

        private SourceIcon _GetIcon()
        {
            Panel_SourceBillboard billboard = UIManager.Instance == null ? null : UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            SourceIcon icon = null;
            if (billboard != null)
                billboard.GetSourceIconDic.TryGetValue(m_sourceId, out icon);
            return icon;
        }

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.HEALTH)] = CityHealthPoint;
            data[T(SaveLoadItem.INITHEALTH)] = CityInitHealthPoint;
            data[T(SaveLoadItem.POLLUTION)] = _pollutionPoints;
            data[T(SaveLoadItem.LEODECREASE)] = LeoDecreasePollutionNumber;
            data[T(SaveLoadItem.SHELTERCOUNTDOWN)] = ShelterCountDown;
            data[T(SaveLoadItem.SHELTERBUILT)] = IsShelterBuilt;
            data[T(SaveLoadItem.RIOT)] = RiotGenerated;
            data[T(SaveLoadItem.HUMANCONFLICT)] = HumanConflictInfluenced;
            data[T(SaveLoadItem.FINALDISASTER)] = (int)FinalDisasterType;
            data[T(SaveLoadItem.LASTDAMAGETIME)] = LastDamageByDisasterTime;
            data[T(SaveLoadItem.EVENTS)] = CityEventTypeList.ConvertAll(e => (int)e);
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            CityHealthPoint = Convert.ToInt64(data[T(SaveLoadItem.HEALTH)]);
            CityInitHealthPoint = Convert.ToSingle(data[T(SaveLoadItem.INITHEALTH)]);
            _pollutionPoints = Convert.ToSingle(data[T(SaveLoadItem.POLLUTION)]);
            LeoDecreasePollutionNumber = Convert.ToSingle(data[T(SaveLoadItem.LEODECREASE)]);
            ShelterCountDown = Convert.ToInt32(data[T(SaveLoadItem.SHELTERCOUNTDOWN)]);
            IsShelterBuilt = Convert.ToBoolean(data[T(SaveLoadItem.SHELTERBUILT)]);
            RiotGenerated = Convert.ToBoolean(data[T(SaveLoadItem.RIOT)]);
            HumanConflictInfluenced = Convert.ToBoolean(data[T(SaveLoadItem.HUMANCONFLICT)]);
            FinalDisasterType = (EDisasterType)Convert.ToInt32(data[T(SaveLoadItem.FINALDISASTER)]);
            LastDamageByDisasterTime = Convert.ToInt32(data[T(SaveLoadItem.LASTDAMAGETIME)]);
            CityEventTypeList.Clear();
            foreach (object value in data[T(SaveLoadItem.EVENTS)] as List<object> ?? new List<object>())
                CityEventTypeList.Add((CityEventType)Convert.ToInt32(value));
            if (GetIsDestroyed())
                foreach (GameObject cityIcon in _cityIconDictionary.Values)
                    cityIcon.SetActive(false);
        }
        #endregion
    }
}
