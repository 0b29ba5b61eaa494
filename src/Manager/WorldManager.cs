/*
 * Builds and holds the world model behind a single static instance: Initialize instantiates the
 * earth prefab and parses its node names into regions, cities, blocks, fog, harbors and trade-lane
 * lines, then Reset returns everything to the start of a game. World totals for pollution,
 * awareness and health are summed from the regions on each read. Temperature and game phase are
 * derived linearly from one stored carbon total. OnUpdatePerPeriod adds each period's net carbon,
 * checks for phase changes, refreshes the lanes and appends chart samples. Earth pointer events
 * become EventManager events and drive selection and fog. The PM_ methods answer Leo queries, and
 * Serialize and Deserialize save state under ordinal keys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Debug = UnityEngine.Debug;

using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Localization;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using Assets.Script.UI;

namespace Assets.Script.Manager
{
    // World Data, Should Be Static;
    public class WorldManager : MonoBehaviour, ISerializableData
    {
        public int co2BubbleCollectTime = 5;

        /// <summary>
        /// Tag names that _RecursiveChildOnTag, ResetObjAnimationSpeed and _OnGameSpeedChange
        /// compare against. They decide whether an object's Animator, Animation or ParticleSystem
        /// gets its playback speed set, so they have to match the tags that the scene objects
        /// actually carry.
        /// </summary>
        public string tag_animation  = "Animation";
        public string tag_animator   = "Animator";
        public string tag_animation_iTween = "iTweenAnimation";
        public string tag_particle   = "Particle";

        public GameObject moneyPackPrefab;

        /// <summary>
        /// Returned unchanged by IsShowDisasterButtonAtBeginning, which subclasses may override.
        /// </summary>
        [SerializeField]
        protected bool _isShowDisasterButtonAtBeginning;
        public int shelterWeightForHPRatio_Low;
        public int shelterWeightForHPRatio_Mid;
        public int shelterWeightForHPRatio_High;
        public int shelterWeightForHPValue_Low;
		public int shelterWeightForHPValue_Mid;
		public int shelterWeightForHPValue_High;

        /// <summary>
        /// Region ids treated as unlocked. An empty list means no restriction: GetAliveCityCount
        /// and GetTotalCityCount then count every region, and _Init_LockImage hides every lock
        /// image. A non-empty list limits the counts to the listed regions and shows the lock image
        /// on all others.
        /// </summary>
        public List<int> unlockRegions;

        [Tooltip("Parameters about hint-fog-animation")]
        [Space(10)]
        public Material hintFogMaterial;
        public float hintFogExpansionTime = 0.35f;
        public int exportFogExpansionTurns = 30;
        public RuntimeAnimatorController highlightFogAnimator;
        public Material highlightFogMaterial;
        public float highlightFogScale = 1.0f;
        public Material normalFogMaterial;

        [Range(0f, 1f)]
        public float co2EffectBaseAlpha = 0.0f;
        [HideInInspector]
        public float DisasterAffectCityAlpha = 0.7f;
        public float co2EffectTopAlpha = 1.0f;

        public float DamageToExpelLeo = 80.0f;

        public GameObject CoinPrefab;
        public float AbilityMenuBarMax = 10.0f;
        public float CCSBarWarningPercent = 0.6f;
        public float AwarenessWarningPercent = 0.8f;
        /// <summary>
        /// Dark force points that PlayDFPCoroutine adds per coin. It is cast to int there, so a
        /// value of 5.9 pays 5.
        /// </summary>
        public float OneCoinValue = 5.0f;
        public float CoinMaxXOffset = 1.0f;
        public float CoinMaxYOffset = 1.0f;
        public int CityState1 = 400;
        public int CityState2 = 700;
        public int CityState3 = 1000;
        public float DisasterBarShowTemperature = 17;

        public List<int> TutorialDisasterBlockCandidates;
        /// <summary>
        /// Should be manually sync with disaster config
        /// </summary>
        public int TutorialDisasterBlockId = 1018;

        public List<int> mountainCities = new List<int>() { 103, 202, 203, 303, 402, 507 };

        #region 颜色设置
        public Color color_city;
        public Color color_mountain;
        public Color color_river;
        public Color color_forest;
        public Color color_crops;
        public Color color_barren;
        public Color color_desert;
        public Color color_sea;
        public Color color_ice;
        /// <summary>
        /// Filled by _InitLandscapeIndicatorSetting from the color_ fields above and exposed
        /// read-only through LandscapeColorSetting. It stays null until Initialize has run.
        /// </summary>
        protected Dictionary<ELandscapeType, Color> _landscapeColorSetting;
        #endregion

        #region 图标设置
        public Sprite sprite_city;
        public Sprite sprite_mountain;
        public Sprite sprite_river;
        public Sprite sprite_forest;
        public Sprite sprite_crops;
        public Sprite sprite_barren;
        public Sprite sprite_desert;
        public Sprite sprite_sea;
        public Sprite sprite_ice;
        /// <summary>
        /// Built the same way as the color table, except that the CITY entry is added only when
        /// sprite_city is assigned, so a lookup for CITY can miss.
        /// </summary>
        protected Dictionary<ELandscapeType, Sprite> _landscapeSpriteSetting;
        #endregion

        #region 文字描述设置
        /// <summary>
        /// Localized block-type names keyed by landscape type. They are fetched from
        /// LocalizationManager once during Initialize, so a later language change is not reflected
        /// until Initialize runs again.
        /// </summary>
        protected Dictionary<ELandscapeType, string> _landscapeTextSetting;
        #endregion

        #region 指示图标的预制体以及颜色
        public GameObject landscapeIconPrefab;
        public List<Color> color_icon_learned;
        public List<Color> color_icon_unlearned_hasMoney;
        public List<Color> color_icon_flash;
        #endregion
        #region 亚洲国家优先权
        public List<float> regionPreference;
        #endregion

        #region 字体设置
        public Font font;
        #endregion

        public GameObject UIPollutionText;
        /// <summary>
        /// Backing value of PopulationGrowthTimes. Initialize, Reset and Deserialize write it
        /// directly, bypassing the property, so no city population update is triggered by those
        /// writes.
        /// </summary>
        protected int _PopulationGrowthTimes;

        public int PopulationGrowthInterval = 360;

        public GameObject CO2VFXPrefab;

        public float fogLevelMin;
        public float fogLevelMax = 0.5f;
        public float threshold_YellowCityIcon = 0.30f;
        public float threshold_RedCityIcon = 0.70f;
        public float fogModifyPercentage = 0.3f;
        /// <summary>
        /// Research bonus from Leo labs, set through PM_SetCCSIncreaseFromLabs.
        /// UpdateDataCollection adds the whole value once for each surviving region.
        /// </summary>
        public float PM_CCSIncreaseFromLabs;
        public float PM_LeoSpeedNewsModifier     = 1.0f;
        /// <summary>
        /// Leo state values. Reset sets these to 0 and Serialize and Deserialize carry them, except
        /// PM_LeoCountdownTime, which neither of them touches.
        /// </summary>
        public int   PM_LeoCurrentPhase;
        public int   PM_GameStateFlag;
        public int   PM_LeoLabCount;
        public float PM_LeoEmissionThreshold;
        public float PM_LeoAwarenessThreshold;
        /// <summary>
        /// City ids that hold a Leo lab. PM_InsertInLeoLabList keeps the ids unique. PM_LeoLabCount
        /// is kept beside the list as a separate counter by PM_AddCityInLabList and
        /// PM_RemoveCityInLabList, not read from the list's Count. Reset replaces the list with a
        /// new empty one.
        /// </summary>
        private List<int> PM_LeoLabList          = new List<int>();
        public int   PM_LeoActionMode;
        public int   PM_LeoCountdownTime;
        public int	 PM_LeoAppearInterval;
        public int   PM_LeoReAppearInterval;
        public int   PM_LeoCurrentActionInterval;
        public int   PM_LeoCurrentActionInterval_Max;
        public int   PM_LeoCurrentDisappearWait;
        public int   PM_LeoCurrentDisappearWait_Max;

        //Harbor
        public Dictionary<int, HarborData> harborDatas = new Dictionary<int, HarborData>();
        /// <summary>
        /// Harbor GameObjects found in the earth model by _Init_Harbor, keyed by the number in
        /// their name. InitializeLinkLine creates a HarborData for each harbor id of the form
        /// regionId * 100 + lane (region 3, lane 7 gives 307) and looks up the matching object
        /// here, so that key has to exist.
        /// </summary>
        public Dictionary<int, GameObject> harborObjects = new Dictionary<int, GameObject>();

        /// <summary>
        /// Region ids registered through OnRegisterFlashFogRegion. When OnUnRegisterFlashFogRegion
        /// leaves the set empty, the HUD temperature bar stops flashing. Reset clears the set
        /// without notifying the HUD.
        /// </summary>
        protected HashSet<int> _flashFogRegion = new HashSet<int>();//红光显示的区域

        /// <summary>
        /// Upper temperature bound computed by CalcUpLimitTemperatureByPollution and read by the
        /// HUD through GetUpLimitTemperatureForHUD. It is saved and restored, and Reset does not
        /// clear it.
        /// </summary>
        protected float _temperatureUpLimit;

		[HideInInspector]
        public int maxTutorialLayout;
        [HideInInspector]
        public int EarthActionTotalTimes;
        [HideInInspector]
        public int EarthActionFailTimes;

        protected GamePhase _prevGamePhase = GamePhase.Phase1;
        private GamePhase _prevGamePhaseForNews;
        /// <summary>
        /// Chart samples keyed by month. Because the keys are sorted, UpdateDataCollection can thin
        /// old samples by key and Serialize writes them in ascending month order.
        /// </summary>
        SortedDictionary<int, DataCollection> worldDataDic = new SortedDictionary<int, DataCollection>();

        private bool _isCCPStart;
        private int _copApproveTime;//科普审批通过所需时间
        private int _rrTime;//RR审批通过所需的时间

        /// <summary>
        /// Starts true and is saved under ISFIRSTCLICKTOKEN and restored on load. Nothing in this
        /// class sets it back, Reset included.
        /// </summary>
        private bool _isFirstClickToken = true;

        public bool CanClickWorldReaction;

		public bool IsCCPStart
		{
			get { return _isCCPStart; }
			set { _isCCPStart = value; }
		}

		public int CopApproveTime
		{
			get { return _copApproveTime; }
			set { _copApproveTime = value; }
		}

		public int RRTime
		{
			get { return _rrTime; }
			set { _rrTime = value; }
		}

        /// <summary>
        /// Per-region maximum awareness values, used only for the scenario 3 research line in
        /// UpdateDataCollection, which reads the first six entries. Deserialize appends saved
        /// values to whatever the list already holds.
        /// </summary>
        public List<float> maxAwarenessPointsList = new List<float>(); 

        private bool _isSequenceStart;

        [Tooltip("for the segment bar around the disaster icon")]
        [SerializeField] protected int _disasterIconSegmentCount = 6;
        /// <summary>
        /// Segment count for the bar around the disaster icon. It can be changed only in the
        /// inspector, through the serialized field.
        /// </summary>
        public int DisasterIconSegmentCount { get { return _disasterIconSegmentCount; } }

        /// <summary>
        /// Last phases that CheckGamePhase and the earth halo acted on. CheckGamePhase and
        /// _CheckAtmosphereHalo compare the current phase with these to detect a change.
        /// CreateAtmosphereHalo and Reset set both back to Phase1.
        /// </summary>
        protected GamePhase _lastGamePhase = GamePhase.Phase1;
        protected TemperaturePhase _lastTempPhase = TemperaturePhase.Phase1;

        [HideInInspector] public bool IsSequenceStart
        {
            get { return _isSequenceStart; }
            set { _isSequenceStart = value; }
        }

        [HideInInspector] public bool FobitDisasterButtonForTutorial;

        /// <summary>
        /// Game phase stored in the loaded save. CheckGamePhase skips the analytics log when a
        /// phase change lands on this phase, so reloading does not log the same phase twice. It
        /// stays Phase1 when no save was loaded.
        /// </summary>
        private GamePhase _gamePhaseBeforeSave = GamePhase.Phase1;

        /// <summary>
        /// Row key passed to StaticDataManager whenever the GlobalTableStatic is fetched. It is
        /// always 0, so every lookup here reads the same row.
        /// </summary>
        public int GlobalTableReadLine
        {
            get
            {
                return 0;
            }
        }

        public int DifficultyNumber
        {
            get
            {
                return (int)ScenarioManager.Instance.Difficulty;
            }
        }

        public Dictionary<ELandscapeType, Color> LandscapeColorSetting
        {
            get { return _landscapeColorSetting; }
        }

        public Dictionary<ELandscapeType, Sprite> LandscapeSpriteSetting
        {
            get { return _landscapeSpriteSetting; }
        }

        public Dictionary<ELandscapeType, string> LandscapeTextSetting
        {
            get { return _landscapeTextSetting; }
        }

		/// <summary>
		/// Counts population growth steps. Assigning to it is what triggers growth: each
		/// assignment, even of the same number, asks every city that is not destroyed, in every
		/// region that is not destroyed, to update its population. The number itself is not passed
		/// to the cities.
		/// </summary>
		public virtual int PopulationGrowthTimes
		{
			get { return _PopulationGrowthTimes; }
			set
			{ 
				// Once the world is in Phase4 the assignment is dropped entirely, so neither the
				// count nor any city population changes. CurrentGamePhase recomputes the
				// temperature on each read.
				if (CurrentGamePhase == GamePhase.Phase4)
					return;
				_PopulationGrowthTimes = value;
				foreach (var reg in m_regionDictionary.Values) {
					if (reg.GetRegionDestroyed ())
						continue;
					foreach (var source in reg.sourceNodeDictionary.Values) {
						if (source.GetIsDestroyed ()) {
							continue;
						}
						source.UpdatePopulationWhenGrow ();
					}
				}
			}
		}
        /// <summary>
        /// Reset sets this to 0, and it is saved and restored with the rest of the world state.
        /// Only this class and its subclasses can write it.
        /// </summary>
        public float ReduceCCSBySkills { get; protected set; }

        public SortedDictionary<int, DataCollection> WorldDataDic
        {
            get { return worldDataDic; }
        }

        public bool IsFirstClickToken
        {
            get { return _isFirstClickToken; }
            set { _isFirstClickToken = value; }
        }

        public GamePhase PrevGamePhaseForNews
        {
            get { return _prevGamePhaseForNews; }
            set { _prevGamePhaseForNews = value; }
        }

        public GamePhase PrevGamePhase
        {
            get { return _prevGamePhase; }
            set { _prevGamePhase = value; }
        }

        public int m_fogScaleSpeed = 20;
        public Dictionary<int, GameObject> MeshParticleObjectDic = new Dictionary<int, GameObject>();
        public GameObject PollutionSources;
        public GameObject RegionBoundaries;
        public Material mFogLv1;
        public Material mFogLv2;
        public GameObject RegionMeshColliders;
        public GameObject PrefabLvTwoFog;
        public Color colorPollutionLvTwo;
        public Color colorPollutionLvOne;
        public Color colorPollutionLvZero;
		public float color_landcape_level1 = 0.20f;
		public float color_landcape_level2 = 0.50f;
		public float color_landcape_level3 = 1.00f;
		public float color_landcape_blendTime = 0.5f;
		public float color_landcape_spread_speed = 0.5f;
        /// <summary>
        /// _phaseAddupValue and _maxPolluteRate are set to 0 by Reset and carried through save and
        /// load.
        /// </summary>
        protected float _phaseAddupValue = 0f;
        protected float _maxPolluteRate;
        protected bool _startRegionChoosed;
        protected int _startRegionId;
        protected GlobalTableStatic globalTable;
        /// <summary>
        /// Largest MaxAwareness among the regions, raised in Reset. It is not cleared before that
        /// loop, so it keeps the largest value seen across resets.
        /// </summary>
        protected float _maxRegionAwareness;
        [HideInInspector]protected bool _changingPhase = false;
        /// <summary>
        /// Cache of RegionCityStatic rows keyed by city id. GetSourceNode, GetSourceBelongRegionId
        /// and GetSourceBelongRegion fill it lazily, Initialize empties it and RemoveSourceNode
        /// prunes it.
        /// </summary>
        public Dictionary<int, RegionCityStatic> regionCityTableDic = new Dictionary<int, RegionCityStatic>();
        protected bool _isAnyPollutionAbilityLearned;
        /// <summary>
        /// Per-region starting value of the awareness-prevent countdown. Reset rebuilds it with a 0
        /// for every region id, CountDownAwarenessPrevent overwrites an entry, and
        /// GetCountDownPercentForAwareness divides by it.
        /// </summary>
        private Dictionary<int, int> _countDownDictionary;
        /// <summary>
        /// World news, newest first, because AddToTopNewsList inserts at index 0. Deserialize
        /// appends saved entries in their saved order.
        /// </summary>
        public List<TopNews> topNewsList = new List<TopNews>();

        /// <summary>
        /// Snapshots of AwarenessPoints and BioCCSResearchPoints, taken at the start of each
        /// OnUpdatePerPeriod before any of that period's updates run.
        /// </summary>
        [HideInInspector]
        public float TempAwarenessValue;
        [HideInInspector]
        public float TempBioCcsValue;

        protected bool _IsInitialized;
        protected GameObject m_seaObject;
        protected GameObject m_regionLinkLines;
        protected Dictionary<string, GameObject> m_regionLinkLinesDic;
        protected Earth _earth;
        /// <summary>
        /// Accumulated carbon that WorldTemperature turns into degrees. Reset seeds it,
        /// _updateTotalPollutionAmount and UpdatePollutionTotalAmount add to it, and it is saved.
        /// It is not the same as PollutionTotalAmount, which sums the regions.
        /// </summary>
        protected float _pollutionTotalAmount;
        /// <summary>
        /// Current chart key; UpdateDataCollection stores one sample per value. This class sets it
        /// only to 0 in Initialize or from a save; any other change goes through the GetMonth
        /// setter.
        /// </summary>
        private int month;
        [HideInInspector]
        public TemperatureGetVFXManager temperatureGetVFXManager;
        /// <summary>
        /// Maps a region's name to its id; filled by _InitData_Region during the model walk.
        /// </summary>
        protected Dictionary<string, int> m_regionNameDic;
        protected Dictionary<int, Region> m_regionDictionary;
        /// <summary>
        /// Land and sea cells, keyed by the ids built in _Init_LandMesh and _Init_SeaMesh.
        /// </summary>
        protected Dictionary<int, Block> m_blockDictionary;
        /// <summary>
        /// Disaster start-point transforms, keyed by the number after "StartPoint_" in the node
        /// name. Initialize creates the dictionary before the model walk fills it.
        /// </summary>
        protected Dictionary<int, Transform> m_disasterStartPointDic;

        protected float _gui_width = 100f;
        protected float _gui_pos = 100f;
        protected string sEconomy = "Economy";
        protected string sCulture = "Culture";
        protected string sWorld = "World";
        protected string[] sFogs = new string[] { "FogOn", "FogOff" };
        /// <summary>
        /// Substrings that _RecurseModelHierarchy and the _Init_ parsers look for in earth-model
        /// node names. The order of the checks there decides which initializer handles a name that
        /// contains more than one of them.
        /// </summary>
        protected string sDisasterStartPoint = "StartPoint_";
        protected string sRegion = "Regions";
        protected string sMap = "Map";
        protected string sOutline = "_outline";
        protected string sSource = "_source";
        protected string sDSP = "DSP_";
        protected string sLinkPoint = "_linkpoint";
        protected string sFog = "_fog";
        protected string sLand = "_land";
        protected string sSea = "Sea";
        protected string sCity = "city";
        protected string sIcon = "icon";
        protected string sHarbor = "Harbor";
        /// <summary>
        /// Separator used to split city-icon and block-shine node names into their numbered parts.
        /// </summary>
        protected char cSeperator = '_';
        protected string sShine = "shine";
        protected string sLock = "_Lock";
        protected string sMoneyPoint = "_moneypoint";
        /// <summary>
        /// Number of samples worldDataDic may hold before UpdateDataCollection starts thinning it.
        /// It is also the divisor in that method's interval formula.
        /// </summary>
        private int maxDataCollectionCount = 300;

        #region property
        public GlobalTableStatic GlobalTable
        {
            get { return globalTable; }
        }

        public int GetMonth {
            get { return month; }
            set { month = value; }
        }

        [HideInInspector]
        public bool hasOpenedAbility = false;

        [HideInInspector]
        public bool inAbilityTutorial = false;

        /// <summary>
        /// Records a news item at the front of topNewsList. In scenario 4, news about Leo building
        /// a lab is dropped before the item is created.
        /// </summary>
        public void AddToTopNewsList(int regionId, List<string> locName, ENewsType newsType, ENamePosition namePos,ELocType locType, ENewsArea newsArea, DateTime date) {
            if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO4 && locType == ELocType.LEO_BUILDING_LAB)
                return;
            TopNews news = new TopNews(regionId, locName, newsType, namePos,locType, newsArea, date);
            topNewsList.Insert(0,news);
        }

        /// <summary>
        /// Adds type to the event list of the city whose m_sourceId equals cityId, at most once, by
        /// scanning every city of every region. In scenario 4, LAB events are ignored, and an
        /// unknown city id changes nothing.
        /// </summary>
        public void AddtoCityEvents (CityEventType type, int cityId) {
            if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO4 && type == CityEventType.LAB)
                return;
            foreach (Region region in GetRegionDictionary().Values) {
                foreach (SourceNode source in region.sourceNodeDictionary.Values) {
                    if (source.m_sourceId == cityId) {
                        if (!source.CityEventTypeList.Contains (type)) {
                            source.CityEventTypeList.Add (type);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes one occurrence of type from the matching city's event list. Unknown ids and
        /// absent types change nothing.
        /// </summary>
        public void RemoveFromCityEvents (CityEventType type, int cityId) {
            foreach (Region region in GetRegionDictionary().Values) {
                foreach (SourceNode source in region.sourceNodeDictionary.Values) {
                    if (source.m_sourceId == cityId) {
                        if (source.CityEventTypeList.Contains (type)) {
                            source.CityEventTypeList.Remove (type);
                            return;
                        }
                    }
                }
            }
        }
        #region WorldReaction
        /// <summary>
        /// Created in Initialize. The four properties below forward to it, so they must not be read
        /// before Initialize has run.
        /// </summary>
        protected WorldReactionManager _worldReactionManager;

        public CurrentWorldReaction currentWorldReaction { get { return _worldReactionManager.currentWorldReaction; } }
        public Dictionary<int, List<WorldReactionData>> reactionDictionaryByType { get { return _worldReactionManager.reactionDictionaryByType; } }
        public List<int> usedReactionList { get { return _worldReactionManager.usedReactionList; } set { _worldReactionManager.usedReactionList = value; } }
        public List<WorldReactionData> activeReactionList { get { return _worldReactionManager.activeReactionList; } set { _worldReactionManager.activeReactionList = value; } }
        #endregion

        public GameObject HUDVFXCanvasPrefab;
        protected GameObject _HUDVFXCanvasObj;
        public GameObject HUDVFXCanvasObj { get { return _HUDVFXCanvasObj; } }
        public GameObject TemperatureGetVFXPrefab;

        public GameObject GetLinkLineRoot()
        {
           return  m_regionLinkLines;
        }

        public Dictionary<string, GameObject> GetRegionLinkLineDic() { return m_regionLinkLinesDic; }

       
        /// <summary>
        /// Link lines are keyed by the two-digit lane string that InitializeLinkLine builds, for
        /// example "07".
        /// </summary>
        public bool IsLineExist(string name)
        {
            return m_regionLinkLinesDic.ContainsKey(name);
        }

        /// <summary>
        /// Keeps the first object stored under a name; a later object with the same name is ignored
        /// rather than replacing it.
        /// </summary>
        public void InsertRegionLinkDic(string name,GameObject obj)
        {
            if (!IsLineExist(name))
            {
                m_regionLinkLinesDic.Add(name, obj);
            }
        }

        /// <summary>
        /// Returns null when no line has that name.
        /// </summary>
        public GameObject GetLineObject(string name)
        {
            if (IsLineExist(name))
            {
                return m_regionLinkLinesDic[name];
            }
            return null;
        }

        [HideInInspector]public bool StartRegionChoosed { get { return _startRegionChoosed; } }
        [HideInInspector]public int StartRegionId { get { return _startRegionId; } }

        /// <summary>
        /// Sum of each region's current pollution points, recomputed on every read, with destroyed
        /// regions included. OnUpdatePerPeriod uses it as the carbon emitted in the period.
        /// </summary>
        public float PollutionAmount
        {
            get 
			{
				float amount = 0f;
				foreach (KeyValuePair<int, Region> pair in GetRegionDictionary ()) {
					amount += pair.Value.GetRegionPollutionPoints ();
				}
				return amount;
            }
        }

        /// <summary>
        /// Sum of each region's total pollution points, recomputed on every read. It is separate
        /// from the private _pollutionTotalAmount that drives WorldTemperature.
        /// </summary>
        public float PollutionTotalAmount
        {
            get
            {
				float amount = 0f;
				foreach (KeyValuePair<int, Region> pair in GetRegionDictionary ()) {
					amount += pair.Value.GetRegionTotalPollutionPoints ();
				}
				return amount;
            }
        }

        /// <summary>
        /// Maps the stored carbon total linearly onto temperature: zero carbon gives
        /// InitialTempature and MaxCarbonAmount gives MaxTempature. With 14, 20, 1000 and a total
        /// of 500, the result is 14 + 6 * 500 / 1000 = 17. The value is not clamped, so a total
        /// above MaxCarbonAmount gives more than MaxTempature.
        /// </summary>
        public float WorldTemperature
        {
            get 
			{ 
				// Loads the global table on first use, so the property also works when read before
				// Reset.
				if (globalTable == null)
				{
					globalTable = Singleton <StaticDataManager>.GetInstance().Get<GlobalTableStatic>(Instance.GlobalTableReadLine);
				}
                return globalTable.InitialTempature + (globalTable.MaxTempature - globalTable.InitialTempature) * _pollutionTotalAmount / globalTable.MaxCarbonAmount;
            }
        }

        /// <summary>
        /// Sum of MaxAwareness over every region, destroyed ones included.
        /// </summary>
        public float MaxAwarenessPoints
        {
            get
            {
                float value = 0.0f;
                foreach (Region region in Instance.GetRegionDictionary().Values)
                {
                    value += region.MaxAwareness;
                }
                return value;
            }
        }

        public float MaxRegionAwareness
        {
            get {
                return _maxRegionAwareness;
            }
        }

        /// <summary>
        /// Sum of each region's research awareness points, recomputed on each read.
        /// </summary>
        public float AwarenessPoints
        {
            get 
			{ 
				float value = 0.0f;
				foreach (Region region in Instance.GetRegionDictionary().Values) {
					value += region.GetRegionResearchAwarenessPoints ();
				}
				return value;
            }
        }

        /// <summary>
        /// Sum of the regions' bio research points, clamped to 0..BioccsFullBudget. With a budget
        /// of 100, a sum of 130 reads as 100 and a sum of -5 reads as 0. Unlike WorldTemperature,
        /// it expects globalTable to be loaded already.
        /// </summary>
        public float BioCCSResearchPoints
        {
            get
            {
                float value = 0.0f;
				foreach (KeyValuePair<int, Region> pair in GetRegionDictionary ()) {
					value += pair.Value.RegionBioResearchPoints;
				}
                if (value > globalTable.BioccsFullBudget) 
                    return globalTable.BioccsFullBudget;
                else if (value < 0 )
                    return 0;
                return value;
            }
        }

        /// <summary>
        /// Sum of the regions' per-period bio research deltas. It is not clamped and can be
        /// negative.
        /// </summary>
        public float BioCCSSpeed
        {
            get
            {
                float value = 0.0f;
                foreach (KeyValuePair<int, Region> pair in GetRegionDictionary())
                {
                    value += pair.Value.BioResearchDeltaPoints;
                }
                return value;
            }
        }

        public float MaxBioCCSResearchPoints
        {
            get
            {
                return globalTable.BioccsFullBudget;
            }
        }

        public bool ChangingPhase
        {
            get {
                return _changingPhase;
            }
            set {
                _changingPhase = value;
            }
        }

        /// <summary>
        /// Region lookup by id that returns null instead of throwing, both for unknown ids and
        /// before the region dictionary exists.
        /// </summary>
        public Region this[int regionId]
        {
            get 
			{ 
				Region region = null;
				if (null != m_regionDictionary) {
					if (!m_regionDictionary.TryGetValue (regionId, out region))
						return null;
				}
				return region;
            }
        }

        /// <summary>
        /// Phase from temperature thresholds, lowest first: below Phase1Temperature is Phase1,
        /// below Phase2Temperature is Phase2, below MaxTempature is Phase3, anything else is
        /// Phase4. With thresholds 16, 18 and 20, a temperature of 17 gives Phase2 and exactly 20
        /// gives Phase4. WorldTemperature is evaluated first in each comparison, so it loads
        /// globalTable before any threshold is read.
        /// </summary>
        public GamePhase CurrentGamePhase
        {
            get 
			{
				if (Instance.WorldTemperature < globalTable.Phase1Temperature)
					return GamePhase.Phase1;
				else if (Instance.WorldTemperature < globalTable.Phase2Temperature)
					return GamePhase.Phase2;
				else if (Instance.WorldTemperature < globalTable.MaxTempature)
					return GamePhase.Phase3;
				return GamePhase.Phase4; 
            }
        }

        /// <summary>
        /// Three-step variant used for the halo: everything at or above Phase2Temperature is
        /// Phase3, so there is no counterpart of GamePhase.Phase4.
        /// </summary>
        public TemperaturePhase CurrentTemperaturePhase
        {
            get 
            {
                if (WorldTemperature < globalTable.Phase1Temperature)
                    return TemperaturePhase.Phase1;
                else if (WorldTemperature < globalTable.Phase2Temperature)
                    return TemperaturePhase.Phase2;
                return TemperaturePhase.Phase3;
            }
        }

        /// <summary>
        /// Sums region health, truncating each region's value to an int before adding. Destroyed
        /// regions are included.
        /// </summary>
        public virtual int GetWorldHealthPoint()
        {
			int amount = 0;
			foreach (var region in m_regionDictionary.Values) {
				amount += (int)region.RegionHealthPoint;
			}
			return amount;
        }

        public virtual bool IsMedialSkillUnlockAtBegin()
        {
            return true;
        }

        /// <summary>
        /// sourceId has to name an existing city, because GetSourceNode returns null for 0, for -1
        /// and for an id without a RegionCityStatic row.
        /// </summary>
        public virtual float GetCarbonGrowthPerTurn(int sourceId)
        {
            return Instance.GetSourceNode(sourceId).sourceTable.CarbonGrowthPreturn;
        }

        /// <summary>
        /// Number of population icons: world health divided by PopulationIconValue, rounded up by
        /// Mathf.CeilToInt.
        /// </summary>
        public int WorldPopulation
        {
            get { return Mathf.CeilToInt(GetWorldHealthPoint()/globalTable.PopulationIconValue); }
        }

        /// <summary>
        /// Sum of each region's initial health. UpdateDataCollection builds the same kind of sum as
        /// the denominator of its population ratio.
        /// </summary>
        public float WorldInitialHealthPoint
        {
            get
            {
                float worldHealth = 0;
                foreach (Region region in m_regionDictionary.Values)
                {
                    worldHealth += region.RegionInitialHealthPoint;
                }
                return worldHealth;
            }
        }

        public float phaseAddupValue { get { return _phaseAddupValue; } }
        #endregion

        #region 地区数据
        public Dictionary<int, Region> GetRegionDictionary() { return m_regionDictionary; }
        /// <summary>
        /// Does nothing when the id is absent. The region's cities and blocks stay in their own
        /// dictionaries.
        /// </summary>
        public void RemoveRegionFromDictionary(int regionId)
        {
            if (m_regionDictionary.ContainsKey(regionId))
                m_regionDictionary.Remove(regionId);
        }
        #endregion 地区数据

        #region 小方格词典访问接口
        public Dictionary<int, Block> GetBlockDictionary() { return m_blockDictionary; }
        public void RemoveBlockFromDictionary(int blockId)
        {
            if (m_blockDictionary.ContainsKey(blockId))
                m_blockDictionary.Remove(blockId);
        }
        #endregion

        public Dictionary<int, Transform> GetDisasterStartPointDic() { return m_disasterStartPointDic; }

        /// <summary>
        /// Returns null for an unknown id, like the indexer, but throws if called before the region
        /// dictionary exists.
        /// </summary>
        public Region TryGetRegionByRegionId(int regionId)
        {
            if (m_regionDictionary.ContainsKey(regionId))
            {
                return m_regionDictionary[regionId];
            }
            return null;
        }

        #region 
        /// <summary>
        /// Set a id and a region in the Region Dictionary
        /// </summary>
        /// <param name="index"></param>
        /// <param name="region"></param>
        public void SetRegionDictionary(int index, Region region)
        {
            // A duplicate id is logged and ignored, so the first region registered under an id
            // stays.
            if (m_regionDictionary.ContainsKey(index))
            {
                Debug.Log("Region id already exists!");
                return;
            }
            m_regionDictionary.Add(index, region);
        }

        /// <summary>
        /// Returns the city for a source id, treating 0 and -1 as no city. The city's
        /// RegionCityStatic row is fetched once and cached in regionCityTableDic, and its
        /// BelongRegion picks the region whose sourceNodeDictionary holds the node. Both dictionary
        /// lookups throw KeyNotFoundException if the region or node has been removed while the
        /// cached row remains.
        /// </summary>
        public SourceNode GetSourceNode(int sourceId)
        {
            if (sourceId == -1 || sourceId == 0) return null;
            if (!Instance.regionCityTableDic.ContainsKey(sourceId))
            {
                RegionCityStatic regionCity = Singleton<StaticDataManager>.GetInstance().Get<RegionCityStatic>(sourceId);
                if (regionCity == null) return null;
                Instance.regionCityTableDic.Add(sourceId,regionCity);
            }
            return m_regionDictionary[Instance.regionCityTableDic[sourceId].BelongRegion].sourceNodeDictionary[sourceId];
        }

        /// <summary>
        /// Returns -1 for 0, -1 or an id with no static row. Otherwise it returns the region id
        /// from the cached row, without checking that the region still exists.
        /// </summary>
        public int GetSourceBelongRegionId(int sourceId) {
            if (sourceId == -1 || sourceId == 0) return -1;
            if (!Instance.regionCityTableDic.ContainsKey(sourceId)) {
                RegionCityStatic regionCity = Singleton<StaticDataManager>.GetInstance().Get<RegionCityStatic>(sourceId);
                if (regionCity == null) return -1;
                Instance.regionCityTableDic.Add(sourceId, regionCity);
            }
            return Instance.regionCityTableDic[sourceId].BelongRegion;
        }

        /// <summary>
        /// Same lookup as GetSourceNode, but returns the owning region.
        /// </summary>
        public Region GetSourceBelongRegion(int sourceId) {
            if (sourceId == -1 || sourceId == 0) return null;
            if (!Instance.regionCityTableDic.ContainsKey(sourceId)) {
                RegionCityStatic regionCity = Singleton<StaticDataManager>.GetInstance().Get<RegionCityStatic>(sourceId);
                if (regionCity == null) return null;
                Instance.regionCityTableDic.Add(sourceId, regionCity);
            }
            return m_regionDictionary[Instance.regionCityTableDic[sourceId].BelongRegion];
        }
        
        /// <summary>
        /// Unlinks a city from its region and drops its cached static row. Only ids already in
        /// regionCityTableDic are handled, so a city never looked up through GetSourceNode or its
        /// siblings is left in place.
        /// </summary>
        public void RemoveSourceNode(int sourceId)
        {
            if (sourceId == -1 || sourceId == 0)
                return;
            if (Instance.regionCityTableDic.ContainsKey(sourceId))
            {
                int regionId = Instance.regionCityTableDic[sourceId].BelongRegion;
                if (m_regionDictionary.ContainsKey(regionId)
                    && m_regionDictionary[regionId].sourceNodeDictionary.ContainsKey(sourceId))
                {
                    m_regionDictionary[regionId].sourceNodeDictionary.Remove(sourceId);
                }
                Instance.regionCityTableDic.Remove(sourceId);
            }

        }

        public int GetCurrentSelectRegion()
        {
            return _currentSelectRegion;
        }
        #endregion

        #region 单实例对象的获取
        private static WorldManager _instance;

        public static WorldManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Only the first instance registers. A later duplicate destroys itself.
        /// </summary>
        private void Awake()
        {
            if (_instance != null)
            {
                // Destroy(this) removes only this component; the duplicate's GameObject stays in
                // the scene.
                Destroy(this);
                return;
            }
            _instance = this;
        }

		/// <summary>
		/// Clears the static instance only when this object is the registered one, so destroying a
		/// duplicate does not unset the live manager. It also removes the speed handler that
		/// Initialize subscribed.
		/// </summary>
		private void OnDestroy()
		{
			if (_instance == this)
				_instance = null;

			EventManager.Instance.OnGameSpeedChange -= _OnGameSpeedChange;
		}

        /// <summary>
        /// Selected region id, with -1 meaning none. It is static, so every WorldManager shares it
        /// and it outlives a destroyed instance. Reset puts it back to -1 through
        /// SetCurrentSelectRegion.
        /// </summary>
        protected static int _currentSelectRegion = -1;
        #endregion 

        public bool IsShowWorldLink
        {
            get { return _isShowWorldLink; }
            set { _isShowWorldLink = value; }
        }

        /// <summary>
        /// Shows or hides every cultural link line in both directions. While the stored flag is
        /// true, DisplayLinkLines ignores per-region requests.
        /// </summary>
        public void DisplayWorldwideLinkLines(bool isShowWorldLink)
        {
            _isShowWorldLink = isShowWorldLink;
            foreach (Region region in GetRegionDictionary().Values)
            {
                foreach (GameObject obj in region.linkDic_cultural.Values)
                {
                    obj.SetActive(isShowWorldLink);
                }
                foreach (GameObject obj in region.revLinkDic_cultural.Values)
                {
                    obj.SetActive(isShowWorldLink);
                }
            }
        }

        #region 初始化函数

        /// <summary>
        /// Builds the world once per scene. Each step depends on the results of earlier ones, so
        /// the order matters. Awake must already have set Instance, because several steps reach
        /// this object through it.
        /// </summary>
        public virtual void Initialize()
        {
            // Created before _InitModelData, because the model walk adds disaster start points to
            // it. The link-line root also has to exist before InitializeLinkLine parents lines
            // under it.
            m_disasterStartPointDic = new Dictionary<int, Transform>();
            m_regionLinkLines = new GameObject("RegionLinkLines");
            m_regionLinkLines.transform.position = Vector3.zero;
            m_regionLinkLinesDic = new Dictionary<string, GameObject>();
            _PopulationGrowthTimes = 0;
            maxTutorialLayout = 0;
            tutorialLayoutOrder = new List<int>();
            newsWaitToShow = new List<string>();
            regionCityTableDic.Clear();

			// Unsubscribed again in OnDestroy.
			EventManager.Instance.OnGameSpeedChange += _OnGameSpeedChange;

            // LocalizationManager has to be ready at this point, because the block-type texts are
            // read now.
            _InitLandscapeIndicatorSetting();

            // Instantiates the earth and parses its hierarchy. This fills the region, city, block,
            // harbor and start-point dictionaries that every later step reads.
            _InitModelData();

			// The outline materials and the halo must exist before Reset, which plays the halo's
			// Idle state.
			_CreateOutlineMaterials ();

			CreateAtmosphereHalo ();

            #region EventSubscribe
            // From here on, learnt abilities are applied to regions through OnAbilityGenerated.
            EventManager.Instance.OnAbilityGenerated += OnAbilityGenerated;
            EventManager.Instance.OnAbilityDegenerated += OnAbilityDegenerated;
            #endregion
            //Init Region Mng after fogMesh is initialized.
            foreach (var region in m_regionDictionary.Values)
            {
                // By this point the model walk has attached every region's cities, land meshes and
                // outlines, so each region initializes with its full content.
                region.Initialize();
            }
            // Needs harborObjects from the model walk: every harbor id that a skill lane refers to
            // must be present there.
            InitializeLinkLine();

            // The HUD canvas is parented under the scene object named "UI" and rendered by the
            // camera named "UICamera". Both must exist, or GameObject.Find returns null.
            _HUDVFXCanvasObj = Instantiate(HUDVFXCanvasPrefab);
            GameObject rootCanvas = GameObject.Find("UI");
            _HUDVFXCanvasObj.transform.SetParent(rootCanvas.transform, true);
            _HUDVFXCanvasObj.GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            // The prefab must contain a child named TemperatureGetVFXManager. The manager
            // component is added at run time and has to exist before Reset calls its Reset.
            Transform tempEffectManagerTransform = Instance.HUDVFXCanvasObj.transform.FindChild ("TemperatureGetVFXManager");
            temperatureGetVFXManager = tempEffectManagerTransform.gameObject.AddComponent <TemperatureGetVFXManager>();
            temperatureGetVFXManager.Initialize ();

            // Created before Reset, which resets it as its last step.
            _worldReactionManager = new WorldReactionManager();
            _worldReactionManager.Initialize();
            month = 0;
            // Reset completes setup by putting all runtime values into their starting state.
            Reset();
        }

        /// <summary>
        /// Builds one link-line object per trade lane for every ability whose SkillType is 2. The
        /// lane number is padded to two digits (7 becomes "07") and names the mesh loaded from
        /// Resources. Several abilities can share a lane: the first creates the line and later ones
        /// are only added to its AbilityIds. Each end of a lane gets a HarborData keyed by regionId
        /// * 100 + lane.
        /// </summary>
        public void InitializeLinkLine() 
        {
            List<AbilityCollectionStatic> abilityCollection = Singleton<StaticDataManager>.GetInstance().Filter<AbilityCollectionStatic>((AbilityCollectionStatic obj) =>
            {
                return obj.SkillType == 2;
            });
            foreach (AbilityCollectionStatic ability in abilityCollection)
            {
                string lineName = string.Empty;
                int belongRegion = -1;
                int importRegion = -1;

                belongRegion = ability.BelongRegion;
                importRegion = ability.ImportRegion;
                string affectLink = string.Empty;
                if (ability.AffectLink < 10)
                {
                    affectLink = "0" + ability.AffectLink.ToString();
                }
                else
                {
                    affectLink = ability.AffectLink.ToString();
                }
                lineName = "Mesh/Bidirection/mesh_" + affectLink;
                GameObject lineObject = Resources.Load(lineName, typeof(GameObject)) as GameObject;

                // An ability whose mesh is missing gets no line and no harbor data.
                if (lineObject == null)
                {
                    continue;
                }

                RegionLinkLine lineScript = null;
                // New lines start inactive under the link-line root. _OnUpdateLinkLine switches
                // them on once one of their abilities is learnt.
                if (!IsLineExist(affectLink))
                {
                    GameObject obj = Instantiate(lineObject);
                    obj.AddComponent<RegionLinkLine>();
                    obj.transform.SetParent(Instance.GetLinkLineRoot().transform, true);
                    obj.SetActive(false);
                    lineScript = obj.GetComponent<RegionLinkLine>();
                    lineScript.Initialize(belongRegion, importRegion, affectLink);
                    InsertRegionLinkDic(affectLink, obj);
                }
                else
                {
                    lineScript = GetLineObject(affectLink).GetComponent<RegionLinkLine>();
                }

                if (!lineScript.AbilityIds.Contains(ability.Id))
                {
                    lineScript.AbilityIds.Add(ability.Id);
                }

                // With belongRegion 2, importRegion 5 and lane 7, the keys are 207 and 507.
                // harborObjects must already contain both, or the lookup below throws
                // KeyNotFoundException.
                int belongHarborId = belongRegion * 100 + ability.AffectLink;
                int importHarborId = importRegion * 100 + ability.AffectLink;

                if (!harborDatas.ContainsKey(belongHarborId))
                {
                    harborDatas.Add(belongHarborId, new HarborData());
                    harborDatas[belongHarborId].Initialize(belongHarborId, harborObjects[belongHarborId]);
                }

                if (!harborDatas.ContainsKey(importHarborId))
                {
                    harborDatas.Add(importHarborId, new HarborData());
                    harborDatas[importHarborId].Initialize(importHarborId, harborObjects[importHarborId]);
                }
            }
        }

        /// <summary>
        /// Counts cities that are not destroyed, limited to unlocked regions when unlockRegions is
        /// non-empty. Destroyed regions are not skipped as a whole; only their destroyed cities
        /// drop out.
        /// </summary>
        public int GetAliveCityCount()
        {
            int count = 0;
            foreach (var region in m_regionDictionary.Values)
            {
                if (unlockRegions.Count > 0 && !unlockRegions.Contains(region.regionId)) continue;
				foreach (var source in region.sourceNodeDictionary.Values) {
					if (!source.GetIsDestroyed ()) {
						++count;
					}
				}
            }
            return count;
        }

        /// <summary>
        /// Counts every city in the unlocked regions, destroyed or not. UpdateDataCollection
        /// divides the alive count by this.
        /// </summary>
        public int GetTotalCityCount()
        {
            int count = 0;
            foreach (var region in m_regionDictionary.Values)
            {
                if (unlockRegions.Count > 0 && !unlockRegions.Contains(region.regionId)) continue;
                count += region.sourceNodeDictionary.Count;
            }
            return count;
        }

        /// <summary>
        /// Returns every piece of runtime state to the start of a game. It relies on Initialize
        /// having created the halo, the VFX manager, the reaction manager and the dictionaries.
        /// </summary>
        public virtual void Reset()
        {
            IsSequenceStart = false;
            CanClickWorldReaction = false;
			var anim = _m_earthHalo.GetComponent<Animator> ();
			anim.Play("Idle");

			_lastGamePhase = GamePhase.Phase1;
			_lastTempPhase = TemperaturePhase.Phase1;

            _deltaTemperature = 0f;
            _PopulationGrowthTimes = 0;
            SetCurrentSelectRegion(-1);
            hasOpenedAbility = false;
            inAbilityTutorial = false;
            ReduceCCSBySkills = 0;
            _isAnyPollutionAbilityLearned = false;
            globalTable = Singleton<StaticDataManager>.GetInstance().Get<GlobalTableStatic>(Instance.GlobalTableReadLine);
            // This is the inverse of WorldTemperature, so a game starts InitialPlusTemperature
            // degrees above InitialTempature. With a 6-degree range, MaxCarbonAmount 1200 and
            // InitialPlusTemperature 1, the total starts at 1 / 6 * 1200 = 200. WorldTemperature
            // turns that back into InitialTempature + 1.
            _pollutionTotalAmount = globalTable.InitialPlusTemperature / (globalTable.MaxTempature - globalTable.InitialTempature) * globalTable.MaxCarbonAmount;
            // A fresh dictionary with a 0 entry for each region id, so
            // GetCountDownPercentForAwareness can index any region.
            _countDownDictionary = new Dictionary<int, int>();
            foreach (var id in m_regionDictionary.Keys) {
                _countDownDictionary.Add (id, 0);
			}

            foreach (var reg in m_regionDictionary.Values) {
				if (reg.MaxAwareness > _maxRegionAwareness) {
					_maxRegionAwareness = reg.MaxAwareness;
				}
            }

            // Each region is reset first, then each of its cities.
            foreach (Region region in GetRegionDictionary().Values)
            {
                region.Reset();

				foreach (SourceNode source in region.sourceNodeDictionary.Values)
				{
					source.Reset();
				}
            }

            // reset block after disaster
            foreach (var block in m_blockDictionary.Values) {
                // Sea cells registered by _Init_SeaMesh are reset along with the land cells.
                block.Reset ();
            }

            temperatureGetVFXManager.Reset ();

            _flashFogRegion.Clear();
            _startRegionChoosed = false;
            _startRegionId = -1;
            IsShowWorldLink = false;
            _phaseAddupValue = 0;
            _maxPolluteRate = 0;

            #region reset links number
            // IsShowWorldLink was just set to false, so DisplayLinkLines does not return early and
            // hides each region's cultural lines.
            foreach(int regionId in GetRegionDictionary().Keys)
            {
                DisplayLinkLines(regionId, IsShowWorldLink);
            }
            #endregion
            EarthActionTotalTimes = 0;
            EarthActionFailTimes = 0;
            // Turns off every lane line and resets the harbor data at both of its ends.
            _resetLinkLineAndHarbor();
            #region Reset parameter to default
            PM_LeoCurrentPhase = 0; 
            PM_GameStateFlag = 0;
            // A new list rather than Clear, so a list handed out earlier by PM_GetLeoLabList keeps
            // its old contents.
            PM_LeoLabList = new List<int>();
            PM_LeoLabCount = 0;                
            PM_LeoEmissionThreshold = 0;       
            PM_LeoAwarenessThreshold = 0;      
            PM_LeoActionMode = 0;              
            PM_LeoAppearInterval = 0;          
            PM_LeoReAppearInterval = 0;        
            PM_LeoCurrentActionInterval = 0;   
            PM_LeoCurrentActionInterval_Max = 0;
            PM_LeoCurrentDisappearWait = 0;     
            PM_LeoCurrentDisappearWait_Max = 0;
            _worldReactionManager.Reset();
            #endregion
        }
        #endregion

        #region Data collection
        public int MaxDataCollectionCount {
            get { return maxDataCollectionCount; }
            set { maxDataCollectionCount = value; }
        }

        /// <summary>
        /// Takes one chart sample for the current month: eight ratios of a live value to its
        /// maximum. Destroyed regions count towards the maxima (initial health, total pollution,
        /// max research) but not towards current pollution, awareness or research. Once the
        /// dictionary has grown past maxDataCollectionCount, older samples whose month is not a
        /// multiple of a power-of-two interval are dropped before the new sample is added.
        /// </summary>
        public void UpdateDataCollection()
        {
            DataCollection data = new DataCollection();
            // Float division: with no cities in the unlocked regions this is 0 / 0, which gives
            // NaN.
            data.cityNumbers = (float)GetAliveCityCount() / (float)GetTotalCityCount();
            float initialHealth = 0f;
            float totalPollution = 0f;
            float currentPollution = 0f;
            float awareness = 0f;
            float research = 0f;
            float maxResearch = 0f;
            foreach (Region region in m_regionDictionary.Values)
            {
                // A learnt awareness reduction scales this region's CCS progress; a reduction of
                // 0.25 gives a rate of 0.75. The clamp keeps the rate within 0..1 even for
                // reductions above 1 or below 0.
                float awarenessRate = 1f;
                if (AbilityManager.Instance.LearntAwarenessReduce.ContainsKey(region.regionId))
                {
                    awarenessRate = 1f - AbilityManager.Instance.LearntAwarenessReduce[region.regionId].researchAwarenessReduce;
                    awarenessRate = Mathf.Clamp(awarenessRate, 0f, 1f);
                }
                float ccsProgress = region.GetCCSProgressStatsForHUD() * awarenessRate;
                // The lab bonus is one world-wide value, added once for each surviving region.
                float labIncrease = Instance.PM_CCSIncreaseFromLabs;
                RegionTableStatic regionTable = Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(region.regionId);
                initialHealth += region.RegionInitialHealthPoint;
                totalPollution += region.GetRegionTotalPollutionPoints();
                // Maximum research this region can reach: budget slots from MaxAwareness (floored)
                // plus its initial budget, times the largest of the three per-phase budget
                // modifiers, times the chart modifier. It is added before the destroyed-region
                // check, so dead regions still count.
                maxResearch += (Mathf.FloorToInt(region.MaxAwareness / globalTable.PerBudgetResearchAwareness) + regionTable.InitialResearchBudget)
                    * Mathf.Max(globalTable.P1PerBudgetModify, globalTable.P2PerBudgetModify, globalTable.P3PerBudgetModify)
                    * globalTable.ChartMaxResearchModify;
                if (region.GetRegionDestroyed())
                    continue;
                currentPollution += region.GetRegionPollutionPoints();
                awareness += region.GetAwarenessStatsForHUD();
                research += ccsProgress + labIncrease;
            }
            // Adds the lab share: the smallest entry of MaxLab times the same largest per-phase
            // modifier.
            maxResearch += Mathf.Min(globalTable.MaxLab) * Mathf.Max(globalTable.P1PerBudgetModify, globalTable.P2PerBudgetModify, globalTable.P3PerBudgetModify);
            data.populations = GetWorldHealthPoint() / initialHealth;
            data.ccpProgress = BioCCSResearchPoints / MaxBioCCSResearchPoints;
            // The summed awareness is divided by a fixed 6, the same count of entries that
            // scenario 3 reads from maxAwarenessPointsList.
            data.awareness = awareness / 6f;
            // Gives 0 at InitialTempature and 1 at DisplayMaxTemperature.
            data.tempIncrease = (WorldTemperature - globalTable.InitialTempature) / (globalTable.DisplayMaxTemperature - globalTable.InitialTempature);
            data.carbonEmission = currentPollution / totalPollution;
            data.research = research / maxResearch;
            // Dark force points held, relative to WinLoseManager.GetDFP().
            data.currency = (float)DarkForceManager.Instance.DarkForcePoints / (float)WinLoseManager.Instance.GetDFP();
            // Scenario 3 measures research against the sum of the first six stored maximum
            // awareness values instead, so the list must hold at least six entries.
            if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO3)
            {
                float maxAwareness = 0f;
                for (int i = 0; i < 6; i++)
                {
                    maxAwareness += maxAwarenessPointsList[i];
                }
                data.research = research / maxAwareness;
            }
            // The research line stays at 0 until CCP has started.
            if (!IsCCPStart)
            {
                data.research = 0f;
            }
            // month / maxDataCollectionCount is integer division, and the result is rounded up to
            // a power of two. With a limit of 300, month 450 gives 1, log 0 and interval 1, so
            // nothing is dropped. Month 650 gives interval 2, so odd months go. Month 1000 gives
            // 3, log2 about 1.58, rounded up to 2, so the interval is 4.
            int interval = Mathf.CeilToInt(Mathf.Log((float)(month / maxDataCollectionCount), 2f));
            interval = (int)Mathf.Pow(2f, (float)interval);
            // Thinning starts only once the sample count exceeds the limit. The new sample is
            // added afterwards, and only if this month has none yet, so a second call in the same
            // month keeps the first sample.
            if (worldDataDic.Count > maxDataCollectionCount)
            {
                List<int> removeKeys = new List<int>();
                foreach (KeyValuePair<int, DataCollection> pair in worldDataDic)
                {
                    if (pair.Key % interval != 0)
                    {
                        removeKeys.Add(pair.Key);
                    }
                }
                for (int i = 0; i < removeKeys.Count; i++)
                {
                    worldDataDic.Remove(removeKeys[i]);
                }
            }
            if (!worldDataDic.ContainsKey(month))
            {
                worldDataDic.Add(month, data);
            }
        }

        /// <summary>
        /// Asks the in-game HUD, if it is open, to redraw the population icons.
        /// </summary>
        public void OnUpdateHUDWorldPopulation()
        {
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (hud != null)
            {
                hud.OnUpdatePopulationIcons();
            }
        }

        public void SummarizeWorldData() {
        }
        #endregion
        #region 地球模型

        /// <summary>
        /// Pauses the pollution emitters of every city, destroyed ones included.
        /// ResumeAllPollutionParticles below undoes this the same way.
        /// </summary>
        public void PauseAllPollutionParticles()
        {
            foreach (Region region in m_regionDictionary.Values)
            {
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
					source.pollutionBehaviour.PauseAllEmitPollution();
                }
            }
        }

		public void ResumeAllPollutionParticles()
		{
			foreach (Region region in m_regionDictionary.Values) {
				foreach (SourceNode source in region.sourceNodeDictionary.Values) {
					source.pollutionBehaviour.ResumeAllEmitPollution ();
				}
			}
		}

		/// <summary>
		/// Applies the current game speed to the tagged leaf objects below obj.
		/// </summary>
		public void InitializeObjectPlaySpeed (GameObject obj)
		{
			_RecursiveChildOnTag (obj);
		}

        /// <summary>
        /// Depth-first walk that adjusts only objects without children. A tagged object that has
        /// children is passed over, and only its descendants are tested. The first matching tag
        /// wins, in the order Animator, Animation, Particle.
        /// </summary>
        protected void _RecursiveChildOnTag(GameObject obj)
        {
            int childrenCount = obj.transform.childCount;
            if (childrenCount == 0)
            {
                if (obj.CompareTag(tag_animator))
					_OnObjectPlaySpeedControl (EObjectTag.TAG_ANIMATOR, obj);
				else if (obj.CompareTag(tag_animation))
					_OnObjectPlaySpeedControl (EObjectTag.TAG_ANIMATION, obj);
				else if (obj.CompareTag(tag_particle))
					_OnObjectPlaySpeedControl (EObjectTag.TAG_PARTICLE, obj);
            }
            else
            {
                for (int i = 0; i < childrenCount; ++i)
                {
                    Transform childTransform = obj.transform.GetChild(i);
                    _RecursiveChildOnTag(childTransform.gameObject);
                }
            }
        }
        /// <summary>
        /// Outline material slots, in pairs of a normal and a selected variant, with NUM as the
        /// slot count. _CreateOutlineMaterials casts array indices back to this enum, so the
        /// members must stay contiguous from 0.
        /// </summary>
        public enum EOutlineMat {
            DEVIL = 0
            , DEVIL_SEL
            , LEO
            , LEO_SEL
            , NEUTRAL
            , NEUTRAL_SEL
            , DEAD
            , DEAD_SEL
            , NUM
        }
        public Dictionary<EOutlineMat, Material> GetOutlineDictionary() { return m_outlineMatDic; }
		/// <summary>
		/// Builds the outline material set once; later calls return at once. Each slot is a copy of
		/// outlineMat tinted with its color. If outlineMat is missing, the error is logged and the
		/// dictionary stays null, so GetOutlineDictionary returns null and the next call tries
		/// again.
		/// </summary>
		protected void _CreateOutlineMaterials()
		{
			if (m_outlineMatDic != null)
				return;
            if (null == outlineMat)
            {
                Debug.LogError("outline material is null");
                return;
            }
			m_outlineMatDic = new Dictionary<EOutlineMat, Material> ();

            // The array is sized by NUM, so a member added before NUM needs a material assigned
            // below, or its dictionary entry holds null.
            Material[] outlineMats = new Material[(int)EOutlineMat.NUM];
			outlineMats[(int)EOutlineMat.DEVIL] = new Material(outlineMat); 
            outlineMats[(int)EOutlineMat.DEVIL].color = colorDevil;
			
			outlineMats[(int)EOutlineMat.DEVIL_SEL] = new Material(outlineMat);
            outlineMats[(int)EOutlineMat.DEVIL_SEL].color = colorDevil_sel;
            // One step later in the render queue than the base material, so a selected outline
            // draws over the normal ones; the other selected variants repeat this.
            outlineMats[(int)EOutlineMat.DEVIL_SEL].renderQueue = outlineMat.renderQueue + 1;
			
			outlineMats[(int)EOutlineMat.LEO] = new Material(outlineMat);
            outlineMats[(int)EOutlineMat.LEO].color = colorLeo;
            
            outlineMats[(int)EOutlineMat.LEO_SEL] = new Material(outlineMat);
            outlineMats[(int)EOutlineMat.LEO_SEL].color = colorLeo_sel;
            outlineMats[(int)EOutlineMat.LEO_SEL].renderQueue = outlineMat.renderQueue + 1;

            outlineMats[(int)EOutlineMat.NEUTRAL] = new Material(outlineMat);
            outlineMats[(int)EOutlineMat.NEUTRAL].color = colorNeutral;

            outlineMats[(int)EOutlineMat.NEUTRAL_SEL] = new Material(outlineMat);
            outlineMats[(int)EOutlineMat.NEUTRAL_SEL].color = colorNeutral_sel;
            outlineMats[(int)EOutlineMat.NEUTRAL_SEL].renderQueue = outlineMat.renderQueue + 1;

            outlineMats[(int)EOutlineMat.DEAD] = new Material(outlineMat);
            outlineMats[(int)EOutlineMat.DEAD].color = colorDead;

            outlineMats[(int)EOutlineMat.DEAD_SEL] = new Material(outlineMat);
            outlineMats[(int)EOutlineMat.DEAD_SEL].color = colorDead_sel;
            outlineMats[(int)EOutlineMat.DEAD_SEL].renderQueue = outlineMat.renderQueue + 1;

			for (int i = 0; i < outlineMats.Length; i++) {
				m_outlineMatDic.Add ((EOutlineMat)i, outlineMats [i]);
			}
		}

		/// <summary>
		/// Instantiates the halo prefab on the first call only. It then sets both phase trackers
		/// back to Phase1 and the halo back to its Idle animation.
		/// </summary>
		public void CreateAtmosphereHalo()
		{
			if (_m_earthHalo == null)
			{
				_m_earthHalo = Instantiate(m_earthHaloPrefab);
			}
			_lastGamePhase = GamePhase.Phase1;
			_lastTempPhase = TemperaturePhase.Phase1;
			var anim = _m_earthHalo.GetComponent<Animator> ();
            anim.Play("Idle");
		}

        /// <summary>
        /// Fires the Animator trigger for a move between temperature phases, named from the old and
        /// new phase numbers: Phase1 to Phase3 fires "t_13", Phase3 to Phase2 fires "t_32". Nothing
        /// fires when the phase is unchanged. The new phase is recorded afterwards, so the next
        /// call compares against it.
        /// </summary>
        protected void _CheckAtmosphereHalo(TemperaturePhase tempphase) 
        {
			if (_lastTempPhase == tempphase)
				return;
			var anim = _m_earthHalo.GetComponent<Animator>();

			switch (_lastTempPhase)
			{
				case TemperaturePhase.Phase1:
				{
					if (tempphase == TemperaturePhase.Phase2)
						anim.SetTrigger ("t_12");
					else if (tempphase == TemperaturePhase.Phase3)
						anim.SetTrigger ("t_13");
				}
				break;
				case TemperaturePhase.Phase2:
				{
					if (tempphase == TemperaturePhase.Phase1)
						anim.SetTrigger ("t_21");
					else if (tempphase == TemperaturePhase.Phase3)
						anim.SetTrigger ("t_23");
				}
				break;
				case TemperaturePhase.Phase3:
				{
					if (tempphase == TemperaturePhase.Phase1)
						anim.SetTrigger ("t_31");
					else if (tempphase == TemperaturePhase.Phase2)
						anim.SetTrigger ("t_32");
				}
				break;
				default:
				break;
			}
			_lastTempPhase = tempphase;
        }

        /// <summary>
        /// Posts a world news item for entering phase. Its parameter is the threshold that was
        /// crossed: Phase1Temperature for Phase2, Phase2Temperature for Phase3 and MaxTempature for
        /// Phase4; Phase1 and NONE post with no parameter. The thresholds come from the first
        /// GlobalTableStatic row, read through a filter that accepts every row.
        /// </summary>
        private void AddPhaseChangeToTopNews(GamePhase phase) {
            StaticDataManager staticDataManager = Singleton<StaticDataManager>.Instance;
            System.Predicate<GlobalTableStatic> matchCondition;
            matchCondition = delegate(GlobalTableStatic obj) {
                return true;
            };
            // Get param
            List<GlobalTableStatic> dataTables = staticDataManager.Filter<GlobalTableStatic>(matchCondition);
            float phase1 = dataTables[0].Phase1Temperature;
			float phase2 = dataTables[0].Phase2Temperature;
			float phase3 = dataTables[0].MaxTempature;
			int id = 0;
			List<string> lnocName = new List<string>();
			switch (phase) {
			case GamePhase.NONE:
			case GamePhase.Phase1:
				break;
			case GamePhase.Phase2:
				lnocName.Add(phase1.ToString());
				break;
			case GamePhase.Phase3:
				lnocName.Add(phase2.ToString());
				break;
			case GamePhase.Phase4:
				lnocName.Add(phase3.ToString());
				break;
			}
			Instance.AddToTopNewsList(id, lnocName, ENewsType.C, ENamePosition.BEHIND, ELocType.PHASE_CHANGE, ENewsArea.WORLD, TimeManager.Instance.GameTime);
        }

        /// <summary>
        /// Acts only when tempphase differs from the last phase seen. News, and in scenario 2 a
        /// sound, follow only when CurrentGamePhase differs from the saved PrevGamePhaseForNews, so
        /// a reload does not repeat the news. The phase-change event is always dispatched. The
        /// analytics log is skipped for Phase2 in scenario 2 and for the phase stored in the loaded
        /// save.
        /// </summary>
        public void CheckGamePhase(GamePhase tempphase)
        {
            // 阶段切换
            if (_lastGamePhase != tempphase)
            {
                // Kept so the dispatched event can carry the phase being left.
                GamePhase prevGamePhase = _lastGamePhase;
                _lastGamePhase = tempphase;

                if (PrevGamePhaseForNews != CurrentGamePhase) {
                    AddPhaseChangeToTopNews(CurrentGamePhase);
                    PrevGamePhaseForNews = CurrentGamePhase;

                    if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO2)
                    {
                        // Play connection notification
                        SoundManager.PlayConnection(UIManager.Instance.GetSoundConnection, false);
                    }
                }

                EventManager.Instance.DispatchEvent(new GamePhaseChangeEventArgs(tempphase, prevGamePhase));

                if (tempphase != GamePhase.Phase2 || ScenarioManager.Instance.CurrentScenarioType != EScenarioType.SCENARIO2)
                {
                    if (tempphase != _gamePhaseBeforeSave)
                    {
                        // Log
                        var eventType = (DataTrack.EDataTrackType)(1900 + (int)ScenarioManager.Instance.CurrentScenarioType);
                        // The event type is a fixed base plus the scenario's ordinal, and the log
                        // carries the difficulty and the phase name.
                        var eventLogs = new Dictionary<DataTrack.EDataTrackType, object>();
                        eventLogs.Add(DataTrack.EDataTrackType.ScenarioDifficulty, ScenarioManager.Instance.Difficulty.ToString());
                        eventLogs.Add(DataTrack.EDataTrackType.ScenarioEvent, tempphase.ToString());
                        DataTrack.DataTrackManager.Instance.SetEventLog(eventType, eventLogs);
                    }
                }
            }
        }

		/// <summary>
		/// Plays the halo transition to phase without any temperature change. The next
		/// CheckAtmosphereHalo moves it back if the real temperature phase differs.
		/// </summary>
		public void FakeChangeAtmosphereHalo (TemperaturePhase phase)
		{
			_CheckAtmosphereHalo (phase);
		}

        /// <summary>
        /// Fires the Phase3 flash trigger without changing the recorded phase.
        /// </summary>
        public void AtmosphereHaloFlashing()
        {
			Animator anim = _m_earthHalo.GetComponent<Animator> ();
			anim.SetTrigger ("FlashPhase3");
        }

        public void CheckAtmosphereHalo()
        {
            _CheckAtmosphereHalo(CurrentTemperaturePhase);
        }

        public GameObject GetSeaObject()
        {
            return m_seaObject;
        }

        /// <summary>
        /// Instantiates the earth and hooks its pointer callbacks, then walks the hierarchy. Fog
        /// statistics are reset and the sea object is looked up only after the walk, so the cities
        /// already exist.
        /// </summary>
        protected void _InitModelData()
        {
            var planetEarth = Instantiate(planetEarthPrefab);
            m_planetEarth = planetEarth;
            _earth = planetEarth.gameObject.AddComponent<Assets.Script.Data.Earth>();
            _earth.onPointerDown += OnEarthPointerDownInternal;
            _earth.onPointerUp += OnEarthPointerUpInternal;
            _earth.onPointerClick += _OnEarthPointerClickInternal;
            _RecurseModelHierarchy(m_planetEarth);
            _ResetFogStats();
            _Init_SeaModel();
        }

        /// <summary>
        /// Parses the earth hierarchy by node name. A leaf goes to the one initializer chosen by
        /// the first matching substring: "StartPoint_" is tested before "Map", and inside "Map" the
        /// tests run from "_outline" down to "_Lock". A node with children whose name contains
        /// "Regions" first creates a region per direct child, then the walk descends, so the leaf
        /// parsers can index m_regionDictionary. City-icon and fog leaves rely on their city's
        /// "_source" leaf having been visited earlier.
        /// </summary>
        protected void _RecurseModelHierarchy(Transform node)
        {
            int childrenCount = node.childCount;
            string nodeName = node.name;
            if (childrenCount == 0)
            {
                if (nodeName.Contains(sDisasterStartPoint))
                {
                    _Init_DisasterStartPoint(node);
                }
                else if (nodeName.Contains(sMap))
                {
                    if (nodeName.Contains(sOutline))
                    {
                        _Init_Outline(node);
                    }
                    else if (nodeName.Contains(sSource))
                    {
                        _Init_Source(node);
                    }
                    else if (nodeName.Contains(sLinkPoint))
                    {
                        _Init_LinkPoint(node);
                    }
                    else if (nodeName.Contains(sMoneyPoint))
                    {
                        _Init_MoneyPoint(node);
                    }
                    else if (nodeName.Contains(sLand))
                    {
                        _Init_LandMesh(node);
                    }
                    else if (nodeName.Contains(sCity) && nodeName.Contains(sIcon))
                    {
                        _Init_CityIcon(node);
                    }
                    else if (nodeName.Contains(sFog))
                    {
                        _Init_FogMesh(node);
                    }
                    else if (nodeName.Contains(sShine))
                    {
                        _Init_BlockShine(node);
                    }
                    else if (nodeName.Contains(sLock))
                    {
                        _Init_LockImage(node);
                    }
                }
                else if (nodeName.Contains(sSea))
                {
                    _Init_SeaMesh(node);
                }
                else if (nodeName.Contains(sHarbor))
                {
                    _Init_Harbor(node);
                }
            }
            else
            {
                if (nodeName.Contains(sRegion))
                {
                    _InitData_Region(node, sMap);
                }
                for (int i = 0; i < childrenCount; ++i)
                {
                    Transform childTransform = node.GetChild(i);
                    _RecurseModelHierarchy(childTransform);
                }
            }
        }

        /// <summary>
        /// The text after "StartPoint_" must be an integer, so "StartPoint_12" registers key 12. A
        /// duplicate number makes Add throw ArgumentException.
        /// </summary>
        protected void _Init_DisasterStartPoint(Transform node)
        {
            int startPos = sDisasterStartPoint.Length;
            int sourceId = -1;
            bool success = int.TryParse(node.name.Substring(startPos), out sourceId);
            if (!success)
            {
                Debug.LogError("InitData_DisasterStartPoint: Can't parse the string to int!");
                return;
            }
            m_disasterStartPointDic.Add(sourceId, node);
        }

        #region 数据收集
        /// <summary>
        /// Creates one Region per direct child of the "Regions" node. The id is the two characters
        /// right after "Map" in the child's name, so "Map03..." gives 3. The dictionaries are
        /// created lazily here because this runs during the model walk. A child whose two
        /// characters do not parse logs an error and ends the loop, leaving the remaining children
        /// without regions. A duplicate id or region name makes Add throw.
        /// </summary>
        protected void _InitData_Region(Transform node, string sFilter)
        {
            if (m_regionDictionary == null)
            {
                m_regionDictionary = new Dictionary<int, Region>();
            }
            if(m_blockDictionary == null)
            {
                m_blockDictionary = new Dictionary<int, Block>();
            }
            if(m_regionNameDic == null)
            {
                m_regionNameDic = new Dictionary<string, int>();
            }
            int childrenCount = node.childCount;
            for (int i = 0; i < childrenCount; ++i)
            {
                Transform childNode = node.GetChild(i);
                int startPos = childNode.name.IndexOf(sFilter) + sFilter.Length;
                string sIndex = childNode.name.Substring(startPos, 2);
                int regionId = -1;
                bool success = int.TryParse(sIndex, out regionId);
                if (!success)
                {
                    Debug.LogError("InitData_Region: Can't parse the string to int!");
                    return;
                }
                Region region = WorldManagerFactor.CreateRegion(childNode.gameObject);
                region.regionId = regionId;
                m_regionDictionary.Add(regionId,region);
                m_regionNameDic.Add(region.name, regionId);
            }
        }
        /// <summary>
        /// The region id is the text between "Map" and the last "_outline". For "Map03_outline",
        /// LastIndexOf gives 5, the length is 5 - 3 = 2, and "03" parses to 3. The region must
        /// already exist.
        /// </summary>
        protected void _Init_Outline(Transform node)
        {
            int endPos = node.name.LastIndexOf(sOutline) - sMap.Length;
            int startPos = sMap.Length;
            int regionId = -1;
            bool success = int.TryParse(node.name.Substring(startPos, endPos), out regionId);
            if (!success)
            {
                Debug.LogError("InitData_outline: Can't parse the string to int!");
                return;
            }
            m_regionDictionary[regionId].regionBoundaryList.Add(node.gameObject);
        }

        /// <summary>
        /// City node names hold the region digits between "Map" and the first "_", and the city
        /// digits between the first and last "_". The two strings are joined before parsing:
        /// "Map03_01_source" gives city id 301 and region id 3. A node is registered, and gets a
        /// DamageNode, only if SourceNode.Initialize returns true.
        /// </summary>
        protected void _Init_Source(Transform node)
        {
            int startPos = node.name.IndexOf("_") + 1;
            int endPos = node.name.LastIndexOf("_") - 1;
            string sSourceId = node.name.Substring(startPos, endPos - startPos + 1);
            startPos = node.name.IndexOf(sMap) + sMap.Length;
            endPos = node.name.IndexOf("_") - 1;
            string sRegionId = node.name.Substring(startPos, endPos - startPos + 1);
            int sourceId = -1;
            int regionId = -1;
            bool success = int.TryParse(sRegionId + sSourceId, out sourceId);
            success &= int.TryParse(sRegionId, out regionId);
            if (!success)
            {
                Debug.LogError("Parse source id error!");
            }
            else
            {
				SourceNode sourceNode = WorldManagerFactor.CreateSourceNode(node.gameObject);
                sourceNode.m_sourceId = sourceId;
                bool result = sourceNode.Initialize();
                if (result)
                {
                    m_regionDictionary[regionId].sourceNodeDictionary.Add(sourceId,sourceNode);
                    DamageNode dNode = WorldManagerFactor.CreateDamageNode(node.gameObject);
                    dNode.regionId = regionId;
                    m_regionDictionary[regionId].damageNodes.Add(dNode);
                    Vector3 sourcePos = node.transform.position;
                    Vector3 earthPos = m_planetEarth.position;
                    Vector3 normalizedDirection = (sourcePos - earthPos).normalized;
                    // Points the city's up axis away from the earth's center, so it stands upright
                    // on the globe.
                    node.transform.up = normalizedDirection;
                }
            }
        }

        /// <summary>
        /// Parses the region the same way as _Init_Source ("Map03_linkpoint" gives 3), but uses
        /// int.Parse, so a malformed name throws FormatException instead of being logged. A region
        /// double-click later focuses the camera on this object.
        /// </summary>
        protected void _Init_LinkPoint(Transform node)
        {
            int startPos = node.name.IndexOf(sMap) + sMap.Length;
            int endPos = node.name.IndexOf("_") - 1;
            string sRegionId = node.name.Substring(startPos, endPos - startPos + 1);
            int regionId = int.Parse(sRegionId);
            Region region = m_regionDictionary[regionId];
            region.linkPointObject = node.gameObject;
        }

        /// <summary>
        /// Stores the region's money point and then builds its money-pack VFX icon, which needs
        /// moneyPointObject set first. The region is parsed as in _Init_LinkPoint.
        /// </summary>
        protected void _Init_MoneyPoint(Transform node)
        {
            int startPos = node.name.IndexOf(sMap) + sMap.Length;
            int endPos = node.name.IndexOf("_") - 1;
            string sRegionId = node.name.Substring(startPos, endPos - startPos + 1);
            int regionId = int.Parse(sRegionId);
            Region region = m_regionDictionary[regionId];
            region.moneyPointObject = node.gameObject;
            region.InitMoneyPackVFX_Icon();
        }

        /// <summary>
        /// Land cell ids join the region id with the cell number padded to three digits. For
        /// "Map03_land_7", the region part is "03" and the cell starts one character after "_land".
        /// Region 3 with cell 7 gives 3007, cell 12 gives 3012 and cell 123 gives 3123. The region
        /// id itself is not padded.
        /// </summary>
        protected void _Init_LandMesh(Transform node)
        {
            int endPos = node.name.LastIndexOf(sLand) - sMap.Length;
            int startPos = sMap.Length;
            int regionId = -1;
            bool success = int.TryParse(node.name.Substring(startPos, endPos), out regionId);
            
            if (!success)
            {
                Debug.LogError("_Init_LandMesh: Can't parse the string to int!");
                return;
            }
            var meshRenderer = node.GetComponent<MeshRenderer>();
            // A land node without a MeshRenderer is skipped entirely: it gets no Block component
            // and no mesh entry.
            if (meshRenderer == null) {
                Debug.LogErrorFormat("Land {0} doesn't have mesh renderer", node.name);
                return;
            }
            // The Block component is added and the mesh listed before the cell number is parsed,
            // so a malformed cell suffix leaves both in place with no dictionary entry. A block is
            // registered only if Block.Initialize returns true.
            var blockComponent = node.gameObject.AddComponent<Block>();
            m_regionDictionary[regionId].regionMeshList.Add(node.gameObject);
            startPos = node.name.LastIndexOf(sLand) + sLand.Length + 1;
            int blockId = -1;
            success = int.TryParse(node.name.Substring(startPos), out blockId);
            if (!success)
            {
                Debug.LogError("_Init_LandMesh: Can't parse the string to int blockId!");
                return;
            }
            string sBlockId = string.Empty;
            if (blockId < 10)
            {
                sBlockId = regionId.ToString() + "00" + blockId.ToString();
            }
            else if (blockId < 100)
            {
                sBlockId = regionId.ToString() + "0" + blockId.ToString();
            }
            else
            {
                sBlockId = regionId.ToString() + blockId.ToString();
            }
            int real_blockId = -1;
            success = int.TryParse(sBlockId, out real_blockId);
            if (!success)
            {
                Debug.LogError("_Init_LandMesh: Can't parse the string to int blockId!");
                return;
            }
            bool result = blockComponent.Initialize(real_blockId, regionId);
            if (result)
            {
                m_blockDictionary.Add(real_blockId, blockComponent);
            }
        }

        /// <summary>
        /// Splits "Map03_city01_icon2" at '_' into region "03", city "01" and icon "2". The city
        /// key is "0301" (301) and the icon key is "03012" (3012 as a long). The city must already
        /// be registered, and a name with fewer than three parts throws IndexOutOfRangeException.
        /// </summary>
        protected void _Init_CityIcon(Transform node)
        {
            string[] listResult = node.name.Split(new char[1] { cSeperator });
            string prefix = listResult[0].Substring(sMap.Length);//regionId
            string sourceKey = prefix + listResult[1].Substring(sCity.Length);
            string iconKey = sourceKey + listResult[2].Substring(sIcon.Length);
            long longIconKey;
            bool success = long.TryParse(iconKey, out longIconKey);
            if (success)
            {
                int sourceIconKey;
                success = int.TryParse(sourceKey, out sourceIconKey);
                if (success)
                {
                    SourceNode source = Instance.GetSourceNode(sourceIconKey);
                    source.InsertInCityIconDictionary(longIconKey, node.gameObject);
                }
            }
        }

        /// <summary>
        /// Sea cell ids use the digits after "Sea" in the first part plus the third part padded to
        /// three digits, so "Sea07_x_5" gives 7005 in region 7. Unlike land cells, the block is
        /// registered before Initialize and whatever Initialize returns. A duplicate id throws.
        /// </summary>
        protected void _Init_SeaMesh(Transform node)
        {
            string[] listResult = node.name.Split(new char[1] { '_' });
            int startPos = listResult[0].IndexOf(sSea) + sSea.Length;
            string prefix = listResult[0].Substring(startPos);
            string cell = listResult[2];
            string sCellId = string.Empty;
            // int.Parse here and below throws FormatException on a malformed name.
            int tAppend = int.Parse(cell);
            if (tAppend < 10)
            {
                sCellId = prefix + "00" + tAppend.ToString();
            }
            else if (tAppend < 100)
            {
                sCellId = prefix + "0" + tAppend.ToString();
            }
            else
            {
                sCellId = prefix + tAppend.ToString();
            }
            int realId = int.Parse(sCellId);
            Block blockComponent = node.gameObject.AddComponent<Block>();

            m_blockDictionary.Add(realId, blockComponent);
            int regionId = int.Parse(prefix);
            blockComponent.Initialize(realId, regionId);
        }

        /// <summary>
        /// "Map03_city01_fog" gives region 3 and city 301, and the node is handed to that city as a
        /// fog transform. The city must already exist.
        /// </summary>
        protected void _Init_FogMesh(Transform node)
        {
            string[] listResult = node.name.Split(new char[1] { '_' });
            string prefix_reg = listResult[0].Substring(sMap.Length);//regionId
            string prefix_src = listResult[1].Substring(sCity.Length);//sourceId
            int regionId = int.Parse(prefix_reg);
            int sourceId = int.Parse(prefix_reg + prefix_src);
            SourceNode node_src = m_regionDictionary[regionId].sourceNodeDictionary[sourceId];
            node_src.InitFogTransform(node);
        }

        /// <summary>
        /// Shows the lock image for regions outside a non-empty unlockRegions list and hides it
        /// otherwise.
        /// </summary>
        protected void _Init_LockImage(Transform node) {
            string[] listResult = node.name.Split(new char[1] { '_' });
            string prefix = listResult[0].Substring(sMap.Length);
            int regionId = int.Parse(prefix);
            if (unlockRegions.Count > 0 && !unlockRegions.Contains(regionId)) {
                node.gameObject.SetActive(true);
            } else {
                node.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the block id from the region digits, a literal "0" and the third name part.
        /// "Map03_x_12" gives "03" + "0" + "12", which is 3012, the land id of cell 12 in region 3.
        /// The shine object starts hidden, and an unknown id is only logged.
        /// </summary>
        protected void _Init_BlockShine(Transform node) {
            StringBuilder sb = new StringBuilder(node.name);
			string[] listResult = sb.ToString().Split(new char[1] { cSeperator });
			string regionId = listResult[0].Substring(sMap.Length);
			sb.Remove(0,node.name.Length);
			string idName = sb.Append(regionId).Append("0").Append(listResult[2].Substring(0)).ToString();
			int blockId = int.Parse(idName);
			if(m_blockDictionary.ContainsKey(blockId)) {
				m_blockDictionary[blockId].BlockOutlineObj = node.gameObject;
				node.gameObject.SetActive(false);
			} else {
				Debug.LogErrorFormat("Can't find the block {0}",blockId.ToString());
			}
        }
        /// <summary>
        /// The harbor id is the second '_' part of the name, so "Harbor_307" gives 307. The first
        /// object found with an id wins.
        /// </summary>
        protected void _Init_Harbor(Transform node) {
            string[] listResult = node.name.Split(new char[1] { '_' });
            int tempId = int.Parse(listResult[1]);
            int harborID = tempId;
            if (!harborObjects.ContainsKey(harborID)) {
                harborObjects.Add(harborID,node.gameObject);
            }
        }
        #endregion

        protected void _RecurseFogMesh(Transform fogNode)
        {
            int childrenCount = fogNode.childCount;
            if (childrenCount > 0)
            {
                for (int i = 0; i < childrenCount; ++i)
                {
                    _RecurseFogMesh(fogNode.GetChild(i));
                }
            }
            else
            {
                int startPos = fogNode.name.IndexOf(sFog) + sFog.Length;
                string sRegionId = fogNode.name.Substring(startPos, 2);
                int regionId = int.Parse(sRegionId);
                Region region = m_regionDictionary[regionId];
                startPos = startPos + 3;
                int blockId = 0;
                blockId = int.Parse(sRegionId + "01");
                SourceNode node_src = region.sourceNodeDictionary[blockId];
                if(node_src.fogPrefabDictionary != null && !node_src.fogPrefabDictionary.ContainsKey(fogNode.name)){
                    node_src.fogPrefabDictionary.Add(fogNode.name, fogNode.gameObject);
                }
                if (node_src.fogPrefab == null)
                {
                    node_src.fogPrefab = fogNode.gameObject;
                    node_src.InitFogMeshVerticeDistance();
                }
            }
        }

        /// <summary>
        /// Takes the first direct child of the earth whose name contains "Sea" as the sea object.
        /// If there is none, m_seaObject keeps its previous value.
        /// </summary>
        protected void _Init_SeaModel()
        {
            if (m_planetEarth == null)
            {
                m_seaObject = null;
            }
            int childrenCount = m_planetEarth.transform.childCount;
            for (int i = 0; i < childrenCount; ++i)
            {
                if (m_planetEarth.GetChild(i).name.Contains("Sea"))
                {
                    m_seaObject = m_planetEarth.GetChild(i).gameObject;
                    break;
                }
            }
        }

        /// <summary>
        /// Resets the fog statistics of every city. It runs after the walk, when every city exists.
        /// </summary>
        protected void _ResetFogStats()
        {
            foreach (int regionId in m_regionDictionary.Keys)
            {
                Region region = m_regionDictionary[regionId];
                foreach (int sourceId in region.sourceNodeDictionary.Keys)
                {
                    SourceNode source = region.sourceNodeDictionary[sourceId];
                    source.ResetFogStats();
                }
            }
        }
        #endregion

        #region 数据更新函数
        /// <summary>
        /// Per-period world step, in an order that matters. Awareness and CCS are snapshotted
        /// first. The phase check sees the temperature from before this period's carbon is added.
        /// Lanes and harbors are refreshed, carbon is added, the chart sample then sees the new
        /// temperature, and world reactions update last.
        /// </summary>
        public virtual void OnUpdatePerPeriod()
        {
            TempAwarenessValue = AwarenessPoints;
            TempBioCcsValue = BioCCSResearchPoints;
            CheckGamePhase(CurrentGamePhase);
            _OnUpdateLinkLine();
            _updateTotalPollutionAmount();
            UpdateDataCollection();
            _worldReactionManager.UpdatePerPeriod();
        }

        /// <summary>
        /// For each lane line: it counts as learnt if any of its abilities is learnt, unless the
        /// belong or import region of its first ability is destroyed. A line is turned on only when
        /// it is off and off only when it is on, so its transports are not restarted every period.
        /// </summary>
        protected virtual void _OnUpdateLinkLine()
        {
            foreach (GameObject link in m_regionLinkLinesDic.Values)
            {
                RegionLinkLine linkScript = link.transform.GetComponent<RegionLinkLine>();
                bool isLearnt = false;

                // The region ids for the whole lane come from its first ability, which for lines
                // built by InitializeLinkLine is the ability that created the line.
                LearntAbility ability = AbilityManager.Instance.AbilityDictionary[linkScript.AbilityIds[0]];
                foreach (int abilityId in linkScript.AbilityIds)
                {
                    if (AbilityManager.Instance.LearntAbilities.Contains(abilityId))
                    {
                        isLearnt = true;
                        break;
                    }
                }

                if (m_regionDictionary.ContainsKey(ability.belongRegionId) && m_regionDictionary[ability.belongRegionId].GetRegionDestroyed())
                {
                    isLearnt = false;
                }

                if (m_regionDictionary.ContainsKey(ability.ImportRegionId) && m_regionDictionary[ability.ImportRegionId].GetRegionDestroyed())
                {
                    isLearnt = false;
                }

                if (isLearnt)
                {
                    if (!link.activeSelf || !linkScript.IsTurnedOn)
                    {
                        // During a tutorial sequence the line is switched on but its object stays
                        // inactive.
                        if (!IsSequenceStart)
                        {
                            link.SetActive(true);
                        }
                        linkScript.TurnOnLine();
                        linkScript.SetColorHighlight();
                    }
                }
                else
                {
                    if (link.activeSelf || linkScript.IsTurnedOn)
                    {
                        link.SetActive(false);
                        linkScript.EndTransport();

                        linkScript.TurnOffLine();
                    }
                    
                }

                int laneNum = -1;
                int belongRegion = -1;
                int importRegion = -1;

                // A line whose name is not numeric skips transports and harbor updates.
                if (int.TryParse(linkScript.lineName, out laneNum))
                {
                    belongRegion = ability.belongRegionId * 100 + laneNum;
                    importRegion = ability.ImportRegionId * 100 + laneNum;

                    // Each learnt ability on the lane takes the next transport slot (0, 1, 2 and
                    // so on) in AbilityIds order; unlearnt abilities take no slot.
                    int j = 0;
                    foreach (int abilityId in linkScript.AbilityIds)
                    {
                        if (AbilityManager.Instance.LearntAbilities.Contains(abilityId))
                        {
                            linkScript.StartTransport(j, AbilityManager.Instance.AbilityDictionary[abilityId].icon);
                            j++;
                        }
                    }

                    // Harbor keys are region * 100 + lane, so regions 2 and 5 on lane 7 update
                    // harbors 207 and 507.
                    harborDatas[belongRegion].OnUpdateHarborData(ability, linkScript);
                    harborDatas[importRegion].OnUpdateHarborData(ability, linkScript);
                }
            }
        }

        /// <summary>
        /// Hides every lane line, turns it off and resets the harbor data at both of its ends,
        /// keyed like the other harbor ids. Each lineName must be the numeric lane string, or
        /// int.Parse throws.
        /// </summary>
        protected void _resetLinkLineAndHarbor()
        {
            foreach (var link in m_regionLinkLinesDic.Values)
            {
                RegionLinkLine s = link.transform.GetComponent<RegionLinkLine>();
                link.SetActive(false);
                s.TurnOffLine();

                int lane = int.Parse(s.lineName);
                int toId = s.ToRegionId * 100 + lane;
                int fromId = s.FromRegionId * 100 + lane;
                harborDatas[toId].Reset();
                harborDatas[fromId].Reset();
            }
        }

        /// <summary>
        /// Temperature maintain value for the current phase. Phase4 uses the Phase3 value.
        /// </summary>
        protected float _GetTemperatureMaintainValue()
        {
            float value = 0f;
            if (CurrentGamePhase == GamePhase.Phase1)
            {
                value = globalTable.P1TemperatureMaintainValue;
            }
            else if (CurrentGamePhase == GamePhase.Phase2)
            {
                value = globalTable.P2TemperatureMaintainValue;
            }
            else if (CurrentGamePhase == GamePhase.Phase3 || CurrentGamePhase == GamePhase.Phase4)
            {
                value = globalTable.P3TemperatureMaintainValue;
            }
            return value;
        }

        /// <summary>
        /// Adds this period's net carbon: the emission minus what the temperature above
        /// InitialTempature holds. With pollution 50, a 2-degree rise and a maintain value of 20,
        /// the increase is 50 - 40 = 10. A negative result adds nothing and stores 0 as this turn's
        /// carbon.
        /// </summary>
        protected void _updateTotalPollutionAmount()
        {
            float temper_addValue = WorldTemperature - globalTable.InitialTempature;
            float carbonIncrease = PollutionAmount - temper_addValue * _GetTemperatureMaintainValue();
            
			_storedCarbonThisTurn = carbonIncrease;
			if (_storedCarbonThisTurn < 0)
				_storedCarbonThisTurn = 0f;

			if (carbonIncrease > 0)
			{
				_pollutionTotalAmount += carbonIncrease;
				// temper_addValue + InitialTempature is the temperature before the addition, so
				// this is the rise caused by this period's carbon. When nothing is added, the
				// previous delta stays.
				_deltaTemperature = WorldTemperature - (temper_addValue + globalTable.InitialTempature);
            }
        }

        protected float _deltaTemperature;
        public float GetDeltaTemperature() {
            return _deltaTemperature;
        }
        private float _storedCarbonThisTurn;
		public float GetStoredCarbonThisTurn
		{
			get {
				return _storedCarbonThisTurn;
			}
			set {
				_storedCarbonThisTurn = value;
			}
		}
        /// <summary>
        /// Adds to the carbon total directly, without clamping, so a negative value lowers the
        /// temperature.
        /// </summary>
        public void UpdatePollutionTotalAmount(float carbonIncrease)
        {
            _pollutionTotalAmount += carbonIncrease;
        }

        public virtual bool ShouldDisplaySourceIcon(int sourceId)
        {
            return true;
        }
        #endregion 数据更新函数
        /// <summary>
        /// Starts the game from the chosen region. _startRegionChoosed is set before
        /// SetCurrentSelectRegion, so that call skips the start-region preview and only selects.
        /// Scenario 6 then opens its HUD and birth-block choice. The clock starts, the first data
        /// update runs, the city icons are switched on and every living city's fog is shown.
        /// </summary>
        public void SetStartRegion(Region region)
        {
            SoundManager.PlaySFX("ui_ingame_start");
            _startRegionChoosed = true;
            _startRegionId = region.regionId;
            SetCurrentSelectRegion(_startRegionId);

            if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO6)
            {
                UIManager.Instance.ShowPanel(UIPanelType.Hud_Scenario6, true);
                TravelManager.Instance.EnterSelectBornBlockMode();
                ObjectiveManager.Instance.OnObjectiveStarted();
            }

            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            UIManager.ShowHideUIForGameStart(true);

            //Update StartRegion Pollution
            TimeManager.Instance.OnUpdateDataFirstTime();
            Instance.SwitchSourceIconCanvasBlock(true);
            _ShowAllFogForStartRegion();
        }

		/// <summary>
		/// Shows Leo at the given city and sets the game state back to on.
		/// </summary>
		public void SetLeoAppearRegion (SourceNode source) {
            CharacterManager.Instance.ShowLeo(source.m_sourceId);
			TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
		}

        /// <summary>
        /// Shows or hides the pollution of every city, destroyed ones included.
        /// </summary>
        public void ShowHideAllFogs(bool isShow)
        {
            foreach (Region region in GetRegionDictionary().Values)
            {
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    source.pollutionBehaviour.ShowHideAllPollution(isShow);
                }
            }
        }

        /// <summary>
        /// 是否处在能力导致的无环境指数增长的状态
        /// </summary>
        /// <param name="regionId">区域id</param>
        /// <returns></returns>
        public bool IsInAwarenessPreventCountDown(int regionId) {
            // True only while the region's learnt prevent-rise entry still has turns left. The
            // stored countdown start is not consulted.
            if (AbilityManager.Instance.LearntAwarenessPreventRise.ContainsKey(regionId) && AbilityManager.Instance.LearntAwarenessPreventRise[regionId].stopAwarenessTurn > 0)
                return true;
            return false;
        }
        /// <summary>
        /// 开始无环境指数的增长倒计时
        /// </summary>
        /// <param name="regionId">区域id</param>
        public void CountDownAwarenessPrevent(int regionId) {
            // Records the current remaining turns as the countdown start.
            // GetCountDownPercentForAwareness then gives 1 at first and falls as stopAwarenessTurn
            // is lowered. Without a learnt entry, only a warning is logged.
            if(AbilityManager.Instance.LearntAwarenessPreventRise.ContainsKey(regionId))
                _countDownDictionary[regionId] = AbilityManager.Instance.LearntAwarenessPreventRise[regionId].stopAwarenessTurn;
            else {
                Debug.LogWarning("You should add it to the LearntAwarenessPreventRise first!");
            }
        }
        /// <summary>
        /// 已经无环境指数增长多少%了
        /// </summary>
        /// <param name="regionId">区域id</param>
        /// <returns></returns>
        public float GetCountDownPercentForAwareness(int regionId) {
            // Remaining turns over starting turns, so 4 left of 10 gives 0.4. Returns 0 when the
            // region has no learnt entry or no start was recorded.
            float result = 0;
            if (AbilityManager.Instance.LearntAwarenessPreventRise.ContainsKey(regionId) && _countDownDictionary[regionId] > 0) {
                result = (float)AbilityManager.Instance.LearntAwarenessPreventRise[regionId].stopAwarenessTurn / (float)_countDownDictionary[regionId];
            }
            return result;
        }

        /// <summary>
        /// Twice the seconds since startup: a steadily rising value for highlight blending.
        /// </summary>
        public float GetBlendTimeFactorForHighlight()
        {
            return (Time.time) * 2;
        }

        /// <summary>
        /// Fades a VFX as it nears the earth's visible edge. The angle between the VFX and the
        /// camera, seen from the earth's center, is compared with a limit of 82 degrees at the
        /// smallest field of view and 67 at the largest. Beyond the limit nothing changes. Within
        /// 10 degrees of it, the alpha is the remaining distance over 10; further inside, nothing
        /// changes either. Only SpriteRenderers on direct children are faded, and only for
        /// fadeOption 0.
        /// </summary>
        public void CheckToFadeVFX(Transform vfxTrans, float clampAlphaMin, float clampAlphaMax, int fadeOption = 0)
        {
            Vector3 vfxPosition2Earth = vfxTrans.position - CameraControl.Instance.EarthCenterPosition;
            Vector3 camera2Earth = CameraControl.Instance.cameraContainer.transform.position - CameraControl.Instance.EarthCenterPosition;
            float delta_angle = Vector3.Angle(vfxPosition2Earth, camera2Earth);
            float valueAngle_Visibility = 82f - (CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) * 15f;
            float valueAngle_Fading_range = 10f;

            if (delta_angle > valueAngle_Visibility)
                return;
            if (valueAngle_Fading_range >= (valueAngle_Visibility - delta_angle))
            {
                // With a limit of 82 and an angle of 77, the alpha is 5 / 10 = 0.5 before
                // clamping.
                float value = Mathf.Clamp((valueAngle_Visibility - delta_angle) / valueAngle_Fading_range, clampAlphaMin, clampAlphaMax);
                for (int i = 0; i < vfxTrans.childCount; ++i)
                {
                    Transform childTrans = vfxTrans.GetChild(i);
                    if (fadeOption == 0)
                    {
                        SpriteRenderer mRenderer = childTrans.GetComponent<SpriteRenderer>();
                        if (mRenderer != null)
                        {
                            Color mColor = mRenderer.color;
                            mColor.a = value;
                            mRenderer.color = mColor;
                        }
                    }
                }
            }
        }

        #region Scenario6
        /// <summary>
        /// True when every region is destroyed, and also when there are no regions.
        /// </summary>
        public bool IsWorldDestroyed()
        {
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!region.GetRegionDestroyed())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the same awareness to every surviving region.
        /// </summary>
        public void IncreaseGlobalAwareness(float globalAwareness)
        {
            foreach (Region region in m_regionDictionary.Values)
            {
                if (region.GetRegionDestroyed()) continue;
                region._IncreaseResearchAwareness(globalAwareness);
            }
        }
        #endregion

        /// <summary>
        /// True when the begin id is the lower one; equal ids count as not positive.
        /// </summary>
        public bool IsLinkDirectionPositive(int beginRegionId,int endRegionId)
        {
            bool isPositive = true;
            if(beginRegionId < endRegionId)
            {

            }
            else
            {
                isPositive = false;
            }
            return isPositive;
        }

        /// <summary>
        /// Fills the landscape color, sprite and text tables for enum values 0 to 11; values
        /// without a case are left out. SEA uses the cyclone text key. CITY always gets a color but
        /// gets a sprite and text only when sprite_city is set.
        /// </summary>
        protected void _InitLandscapeIndicatorSetting()
        {
            _landscapeColorSetting = new Dictionary<ELandscapeType, Color>();
            _landscapeSpriteSetting = new Dictionary<ELandscapeType, Sprite>();
            _landscapeTextSetting = new Dictionary<ELandscapeType, string>();
            for (int i = 0; i < 12; i++)
            {
                ELandscapeType type = (ELandscapeType)i;
                switch (type)
                {
                    case ELandscapeType.CITY:
                        _landscapeColorSetting.Add(type, color_city);
                        if (null != sprite_city)
                        {
                            _landscapeSpriteSetting.Add(type, sprite_city);
                            _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_City"));
                        }
                        break;
                    case ELandscapeType.MOUNTAIN:
                        _landscapeColorSetting.Add(type, color_mountain);
                        _landscapeSpriteSetting.Add(type, sprite_mountain);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_Mountain"));
                        break;
                    case ELandscapeType.RIVER:
                        _landscapeColorSetting.Add(type, color_river);
                        _landscapeSpriteSetting.Add(type, sprite_river);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_River"));
                        break;
                    case ELandscapeType.FOREST:
                        _landscapeColorSetting.Add(type, color_forest);
                        _landscapeSpriteSetting.Add(type, sprite_forest);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_Forest"));
                        break;
                    case ELandscapeType.CROPS:
                        _landscapeColorSetting.Add(type, color_crops);
                        _landscapeSpriteSetting.Add(type, sprite_crops);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_Crops"));
                        break;
                    case ELandscapeType.BARREN:
                        _landscapeColorSetting.Add(type, color_barren);
                        _landscapeSpriteSetting.Add(type, sprite_barren);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_Barren"));
                        break;
                    case ELandscapeType.DESERT:
                        _landscapeColorSetting.Add(type, color_desert);
                        _landscapeSpriteSetting.Add(type, sprite_desert);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_Desert"));
                        break;
                    case ELandscapeType.SEA:
                        _landscapeColorSetting.Add(type, color_sea);
                        _landscapeSpriteSetting.Add(type, sprite_sea);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_Cyclone"));
                        break;
                    case ELandscapeType.ICE:
                        _landscapeColorSetting.Add(type, color_ice);
                        _landscapeSpriteSetting.Add(type, sprite_ice);
                        _landscapeTextSetting.Add(type, LocalizationManager.Instance.GetText("LOC_Disaster_BlockType_Ice"));
                        break;
                }
            }
        }

        /// <summary>
        /// Deactivates every active lane line without turning the line off.
        /// </summary>
        public void HideLinkLines()
        {
            foreach (GameObject obj in m_regionLinkLinesDic.Values)
            {
                if (obj.activeSelf)
                    obj.SetActive(false);
            }
        }
        /// <summary>
        /// Turns off every cultural link line not in linklines and sets its visibility to
        /// IsShowWorldLink. Lines in the list, such as the list DisplayAndTurnOnLinkLines returns,
        /// are left alone.
        /// </summary>
        public void DisplayAndTurnOffLinkLines(List<GameObject> linklines)
        {
            foreach(Region region in m_regionDictionary.Values)
            {
                foreach (GameObject obj in region.linkDic_cultural.Values)
                {
                    if (linklines.Contains(obj))
                    {
                        continue;
                    }
                    else
                    {
                        if (obj.GetComponent<RegionLinkLine>().IsTurnedOn)
                        {
                            obj.GetComponent<RegionLinkLine>().TurnOffLine();
                        }
                        if (!IsShowWorldLink && obj.activeSelf)
                        {
                            obj.SetActive(false);
                        }
                        else if (IsShowWorldLink && !obj.activeSelf)
                        {
                            obj.SetActive(true);
                        }

                    }
                }
                foreach (GameObject obj in region.revLinkDic_cultural.Values)
                {
                    if (linklines.Contains(obj))
                    {
                        continue;
                    }
                    else
                    {
                        if (obj.GetComponent<RegionLinkLine>().IsTurnedOn)
                        {
                            obj.GetComponent<RegionLinkLine>().TurnOffLine();
                        }
                        if (!IsShowWorldLink && obj.activeSelf)
                        {
                            obj.SetActive(false);
                        }
                        else if (IsShowWorldLink && !obj.activeSelf)
                        {
                            obj.SetActive(true);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Turns on and shows every cultural link line of the region in both directions, and
        /// returns them without duplicates. An id of -1 returns an empty list, and an unknown id
        /// throws KeyNotFoundException.
        /// </summary>
        public List<GameObject> DisplayAndTurnOnLinkLines(int regionId)
        {
            List<GameObject> listResult = new List<GameObject>();
            if (regionId == -1)
            {
                return listResult;
            }
            Region region = GetRegionDictionary()[regionId];
            foreach (GameObject obj in region.linkDic_cultural.Values)
            {
                if (!obj.GetComponent<RegionLinkLine>().IsTurnedOn)
                {
                    obj.GetComponent<RegionLinkLine>().TurnOnLine();
                }
                if (!obj.activeSelf)
                {
                    obj.SetActive(true);
                }
                if (!listResult.Contains(obj))
                {
                    listResult.Add(obj);
                }
            }
            foreach (GameObject obj in region.revLinkDic_cultural.Values)
            {
                if (!obj.GetComponent<RegionLinkLine>().IsTurnedOn)
                {
                    obj.GetComponent<RegionLinkLine>().TurnOnLine();
                }
                if (!obj.activeSelf)
                {
                    obj.SetActive(true);
                }
                if (!listResult.Contains(obj))
                {
                    listResult.Add(obj);
                }
            }
            return listResult;
        }

        /// <summary>
        /// Shows or hides one region's cultural lines. It does nothing for -1, or while world links
        /// are shown, so per-region toggles cannot hide lines during world view.
        /// </summary>
        public void DisplayLinkLines(int regionId, bool isShow)
        {
            if (_isShowWorldLink)
            {
                return;
            }
            if(regionId == -1)
            {
                return;
            }
            Region region = GetRegionDictionary()[regionId];
            foreach(GameObject obj in region.linkDic_cultural.Values)
            {
                obj.SetActive(isShow);
            }
            foreach (GameObject obj in region.revLinkDic_cultural.Values)
            {
                obj.SetActive(isShow);
            }
        }

        /// <summary>
        /// Orders the two ids so the lower one comes first and looks the line up in the lower
        /// region's dictionary. From 5 to 2 and from 2 to 5 both give key
        /// "Mesh/Bidirection/mesh_b2_e5" in region 2. A missing line is logged and null is
        /// returned.
        /// </summary>
        public GameObject GetTargetRegionLink(int fromRegionId, int toRegionId)
        {
            int beginId = 0;
            int endId = 0;
            if (fromRegionId < toRegionId)
            {
                beginId = fromRegionId;
                endId = toRegionId;
            }
            else
            {
                beginId = toRegionId;
                endId = fromRegionId;
            }
            string linkName = string.Format("Mesh/Bidirection/mesh_b{0}_e{1}", beginId, endId);

            GameObject targetObj = null;
            bool result = m_regionDictionary[beginId].linkDic_cultural.TryGetValue(linkName, out targetObj);
            if (!result)
            {
                Debug.LogWarningFormat("Can't find the link from Region({0}) to Region({1})",beginId,endId);
            }
            return targetObj;
        }

        /// <summary>
        /// Deselects the region in _currentSelectRegion and selects the new one. It must run before
        /// _currentSelectRegion is updated, as SetCurrentSelectRegion does.
        /// </summary>
        protected void _UpdateBoundaryVisualEffects(int regionId)
        {
            if (_currentSelectRegion != -1)
            {
                m_regionDictionary[_currentSelectRegion].SetRegionSelected(false);
            }


            if (regionId != -1)
            {
                m_regionDictionary[regionId].SetRegionSelected(true);
            }
        }

        #region EventHandler
        /// <summary>
        /// Applies a newly learnt ability to a region: import/export skills affect the import
        /// region, all others the region they belong to. Rumor skills only lower awareness. Others
        /// add continuing profit, pollution and awareness, with total profit round(profitTotal * (1
        /// + profitPercent)) + profitModify; 100 at 20% with a modify of 5 gives 125. Combo bonuses
        /// are added only if the combo skill is already learnt.
        /// </summary>
        protected virtual void OnAbilityGenerated(object sender, AbilityGenerateEventArgs args)
        {
            LearntAbility ability = AbilityManager.Instance.AbilityDictionary[args.id];

            Region region = null;
            if(ability.skillType == SkillType.IMPORT_EXPORT)
            {
                region = m_regionDictionary[ability.ImportRegionId];
            }
            else
            {
                region = m_regionDictionary[ability.belongRegionId];
            }

            if (ability.skillType == SkillType.RUMOR_AWARENESS)
            {
                region.ReduceAwareness(ability.awarenessTotal);
            }
            else
            {
                region.AddContinuesPollutionAwareness(ability.ID, ability.profitOneTurn, Mathf.RoundToInt((float)ability.profitTotal * (1f + (float)ability.profitPercent)) + ability.profitModify, ability.awarenessOneTurn, ability.awarenessTotal + ability.awarenessModify);
            }
            if (AbilityManager.Instance.LearntAbilities.Contains(ability.comboSkill))
            {
                if (ability.comboProfit > 0)
                {
                    region.comboProfitList.Add(ability.comboProfit);
                }
                if (ability.comboCarbon > 0f)
                {
                    region.comboCarbonlist.Add(ability.comboCarbon);
                }
            }
        }

        protected void OnAbilityDegenerated(object sender, AbilityDegenerateEventArgs args)
        {

        }

        /// <summary>
        /// Sends EarthDownEventArgs with the hit object's Region for presses on the MapRegion
        /// layer, and with a null region for the Sea layer. Other layers send nothing.
        /// </summary>
        protected void OnEarthPointerDownInternal(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (eventData.pointerPressRaycast.gameObject.layer == LayerMask.NameToLayer("MapRegion"))
            {
                Region regionBeingClicked = eventData.pointerPressRaycast.gameObject.GetComponent<Region>();
                EventManager.Instance.DispatchEvent(new EarthDownEventArgs(regionBeingClicked, eventData));
            }
            else if (eventData.pointerPressRaycast.gameObject.layer == LayerMask.NameToLayer("Sea"))
            {
                EventManager.Instance.DispatchEvent(new EarthDownEventArgs(null, eventData));
            }
        }

        /// <summary>
        /// Routes releases by layer in the same way as presses.
        /// </summary>
        protected void OnEarthPointerUpInternal(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (eventData.pointerPressRaycast.gameObject.layer == LayerMask.NameToLayer("MapRegion"))
            {
                Region regionBeingClicked = eventData.pointerPressRaycast.gameObject.GetComponent<Region>();
                EventManager.Instance.DispatchEvent(new EarthUpEventArgs(regionBeingClicked, eventData));
            }
            else if (eventData.pointerPressRaycast.gameObject.layer == LayerMask.NameToLayer("Sea"))
            {
                EventManager.Instance.DispatchEvent(new EarthUpEventArgs(null, eventData));
            }
        }

        /// <summary>
        /// Handles a click on the earth. On a region it dispatches the click (during a sequence,
        /// only for the tutorial block) and collects coins when possible. Outside a sequence it
        /// then selects the region and treats a second click on the same object within 0.5 real
        /// seconds as a double click. On the sea it dispatches with a null region and clears the
        /// double-click state.
        /// </summary>
        protected void _OnEarthPointerClickInternal(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The click goes through only when there is no touch, or the first touch has ended or
            // been canceled.
            if (UnityEngine.Input.touchCount >= 1
                && UnityEngine.Input.GetTouch(0).phase != TouchPhase.Ended
                && UnityEngine.Input.GetTouch(0).phase != TouchPhase.Canceled)
            {
                return;
            }
            if (eventData.pointerPressRaycast.gameObject.layer == LayerMask.NameToLayer("MapRegion"))
            {
                // The region comes from the clicked Block's regionId, so any hit object on the
                // MapRegion layer needs a Block component.
                Block blockBeingClicked = eventData.pointerPressRaycast.gameObject.GetComponent<Block>();
                int regionId = blockBeingClicked.regionId;
                Region regionBeingClicked = GetRegionDictionary()[regionId];
                if (!IsSequenceStart || (IsSequenceStart && blockBeingClicked.blockId == TutorialDisasterBlockId))
                {
                    EventManager.Instance.DispatchEvent(new EarthClickEventArgs(regionBeingClicked, blockBeingClicked, eventData));
                }
                // Coins are collected on any region click, including during a tutorial sequence.
                if (regionBeingClicked.CanCollectCoin())
                {
                    regionBeingClicked.OnCollectCurrency();
                }
                if (IsSequenceStart)
                {
                    return;
                }
                // The click sound plays only when the selection changes, except in scenario 6,
                // where it plays on every click.
                if (_currentSelectRegion != regionId || ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO6)
                {
                    SoundManager.PlaySFX("ui_general_click");
                }
                SetCurrentSelectRegion(regionBeingClicked.regionId);
                GameObject clickObject = eventData.pointerPressRaycast.gameObject;
                float clickTime = Time.realtimeSinceStartup;
                if (_lastClickObject == clickObject && clickTime - _lastClickTime < 0.5f)
                {
                    // Camera focus is skipped while travel is active. If the camera refuses the
                    // target, it is released instead.
                    if (null == TravelManager.Instance || TravelManager.Instance.CurrentTravelState == ETravelState.NONE)
                    {
                        if (!CameraControl.Instance.SetCameraLookEarthPosition(regionBeingClicked.linkPointObject.transform.position, GameDBViewer.Instance.Debug_Camera_Focus_Size))
                        {
                            CameraControl.Instance.ReleaseCamera(true, false);
                        }
                    }
                    // Cleared so a third quick click starts a new pair rather than firing again.
                    _lastClickObject = null;
                    _lastClickTime = 0f;
                }
                else
                {
                    _lastClickObject = clickObject;
                    _lastClickTime = clickTime;
                }
            }
            else if (eventData.pointerPressRaycast.gameObject.layer == LayerMask.NameToLayer("Sea"))
            {
                if (IsSequenceStart)
                {
                    return;
                }
                Block seaBlock = eventData.pointerPressRaycast.gameObject.GetComponent<Block>();
                EventManager.Instance.DispatchEvent(new EarthClickEventArgs(null, seaBlock, eventData));
                _lastClickObject = null;
                _lastClickTime = 0f;
            }
        }

        /// <summary>
        /// Save keys. T turns each member into its ordinal string, so MONTH is "5". Inserting,
        /// removing or reordering members changes the keys, and older saves then read the wrong
        /// entries.
        /// </summary>
        protected enum SaveLoadItem {
            REGIONDICTIONARY = 0,
            MAXAWSLIST,
            HARBORDATAS,
            TOPNEWS,
            WDATALIST,
            MONTH,
            ISCCPSTART,
            BLOCKDICTIONARY,
            GAMEPHASE,
            TEMPPHASE,
            ISSHOWWORLDLINK,
            PHASEADDUPVALUE,
            MAXPOLLUTERATE,
            STARTREGIONCHOOSED,
            STARTREGIONID,
            POLLUTIONTOTALAMOUNT,
            DELTATEMPERATURE,
            POPULATIONGROWTHTIMES,
            HASOPENEDABILITY,
            TEMPERATUREUPLIMIT,
            REDUCECCSBYSKILLS,
            EARTHACTIONTOTALTIMES,
            EARTHACTIONFAILTIMES,
            PM_LEOCURRENTPHASE,
            PM_GAMESTATEFLAG,
            PM_LEOLABCOUNT,
            PM_LEOLABLIST,
            PM_LEOEMISSIONTHRESHOLD,
            PM_LEOAWARENESSTHRESHOLD,
            PM_LEOACTIONMODE,
            PM_LEOAPPEARINTERVAL,
            PM_LEOREAPPEARINTERVAL,
            PM_LEOCURRENTACTIONINTERVAL,
            PM_LEOCURRENTACTIONINTERVAL_MAX,
            PM_LEOCURRENTDISAPPEARWAIT,
            PM_LEOCURRENTDISAPPEARWAIT_MAX,
            MAXTUTORIALLAYOUT,
            TUTORIALLAYOUTORDER,
            NEWSWAITTOSHOW,
            WORLDREACTIONMANAGER,
            STOREDCARBONTHISTURN,
            ISANYPOLLUTIONABILITYLEARNED,
            AWARENESSPREVENTCOUNTDOWN,
            PREVGAMEPHASEFORNEWS,
            LEO_FOLLOWER_RECORDLIST,
            LEOSPECIALFOLLOWER_LIST,
            LEOFOLLOWER_LIST,
            BRIBETIMES,
            ISFIRSTCLICKTOKEN
        }
        #region tutorial-related
        /// <summary>
        /// Saved and restored. Deserialize appends to the current list, and Initialize replaces it
        /// with an empty one.
        /// </summary>
        [HideInInspector]
        public List<int> tutorialLayoutOrder = new List<int>();
        [HideInInspector]
        public List<string> newsWaitToShow = new List<string>();
        #endregion
        #region wait to news to show
        public Dictionary<int, List<string>> newsWaitToShowDic = new Dictionary<int, List<string>>();
        #endregion
        /// <summary>
        /// Sets the playback speed of the component that matches tag. A forceFactor of -1 means use
        /// TimeManager's current timeFactor; any other value is applied as is. Objects without the
        /// component are skipped. An Animation is driven through the state named after its default
        /// clip.
        /// </summary>
        protected void _OnObjectPlaySpeedControl(EObjectTag tag, GameObject obj, float forceFactor = -1f)
        {
            switch (tag)
            {
                case EObjectTag.TAG_ANIMATION:
                    Animation animation = obj.GetComponent<Animation>();
                    if (animation != null)
                    {
                        if (forceFactor == -1f)
                            animation[animation.clip.name].speed = TimeManager.Instance.timeFactor;
                        else
                            animation[animation.clip.name].speed = forceFactor;
                    }
                    break;
                case EObjectTag.TAG_ANIMATOR:
                    Animator amor = obj.GetComponent<Animator>();
                    if (amor != null)
                    {
                        if (forceFactor == -1f)
                            amor.speed = TimeManager.Instance.timeFactor;
                        else
                            amor.speed = forceFactor;
                    }
                    break;
                case EObjectTag.TAG_PARTICLE:
                    ParticleSystem pSys = obj.GetComponent<ParticleSystem>();
                    if (pSys != null)
                    {
                        if (forceFactor == -1f)
                            pSys.playbackSpeed = TimeManager.Instance.timeFactor;
                        else
                            pSys.playbackSpeed = forceFactor;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On a real speed change, applies the new factor to every object carrying one of the three
        /// tags. FindGameObjectsWithTag returns only active objects, so inactive ones keep their
        /// old speed until they are handled again.
        /// </summary>
        protected void _OnGameSpeedChange(object sender, GameSpeedChangeEventArgs args)
        {
            if (args.current_timeFactor == args.previous_timeFactor)
                return;

            GameObject[] animatorTargets = GameObject.FindGameObjectsWithTag(tag_animator);
            for (int i = 0; i < animatorTargets.Length; ++i)
            {
                _OnObjectPlaySpeedControl(EObjectTag.TAG_ANIMATOR, animatorTargets[i]);
            }
            GameObject[] animationTargets = GameObject.FindGameObjectsWithTag(tag_animation);
            for (int i = 0; i < animationTargets.Length; ++i)
            {
                _OnObjectPlaySpeedControl(EObjectTag.TAG_ANIMATION, animationTargets[i]);
            }
            GameObject[] particleTargets = GameObject.FindGameObjectsWithTag(tag_particle);
            for (int i = 0; i < particleTargets.Length; ++i)
            {
                _OnObjectPlaySpeedControl(EObjectTag.TAG_PARTICLE, particleTargets[i]);
            }
        }

        /// <summary>
        /// Forces speed 1 on the tagged descendants of obj, depth first. Every descendant is tested
        /// whether or not it has children, but obj itself is not.
        /// </summary>
        public void ResetObjAnimationSpeed(GameObject obj)
        {
            for (int i = 0; i < obj.transform.childCount; ++i)
            {
                Transform child = obj.transform.GetChild(i);
                if (child.childCount > 0)
                {
                    ResetObjAnimationSpeed(child.gameObject);
                }
                // This tests the child's tag.
                if (child.CompareTag(tag_animator))
					_OnObjectPlaySpeedControl (EObjectTag.TAG_ANIMATOR, child.gameObject, 1f);
				else if (child.CompareTag(tag_animation))
					_OnObjectPlaySpeedControl (EObjectTag.TAG_ANIMATION, child.gameObject, 1f);
				else if (child.CompareTag(tag_particle))
					_OnObjectPlaySpeedControl (EObjectTag.TAG_PARTICLE, child.gameObject, 1f);
            }
        }

        internal class StartPointData
        {
            public List<int> sourceIdList;
            public WorldManager.EStartPointType disasterType;

            public StartPointData(int sourceId, WorldManager.EStartPointType type)
            {
                sourceIdList = new List<int>();
                sourceIdList.Add(sourceId);
                disasterType = type;
            }
        }

        public enum EStartPointType
        {
			HURRICANE = 1,
			TSUNAMI,
        }
        #endregion

        #region Leo
        public virtual List<int> PM_GetLeoLabList()
        {
            return PM_LeoLabList;
        }

        public virtual void PM_InsertInLeoLabList(int cityId)
        {
            if (!PM_LeoLabList.Contains(cityId))
            {
                PM_LeoLabList.Add(cityId);
            }
        }

        public virtual void PM_RemoveFromLeoLabList(int cityId)
        {
            if (PM_LeoLabList.Contains(cityId))
            {
                PM_LeoLabList.Remove(cityId);
            }
        }

        /// <summary>
        /// True when the region's Leo pollution change exceeds comparer; with the default of -1,
        /// any value above -1 passes. The region id must exist.
        /// </summary>
        public virtual bool PM_IsLeoEfficientDecreaseCarbon(int regionId, float comparer)
        {
            bool isEfficient = true;
            float changeValue = m_regionDictionary[regionId].leoPollutionChangeValue;
            if (changeValue <= comparer)
            {
                isEfficient = false;
            }
            else
            {
                isEfficient = true;
            }
            return isEfficient;
        }

        /// <summary>
        /// Same test, against the region's Leo awareness change.
        /// </summary>
        public virtual bool PM_IsLeoEfficientIncreaseAwareness(int regionId, float comparer)
        {
            bool isEfficient = true;
            float changeValue = m_regionDictionary[regionId].leoAwarenessChangeValue;
            if (changeValue <= comparer)
            {
                isEfficient = false;
            }
            else
            {
                isEfficient = true;
            }
            return isEfficient;
        }

        /// <summary>
        /// Picks a random living city in a region where Leo reduces carbon efficiently, optionally
        /// skipping Leo's current city. With fewer than three candidates, every one of them is
        /// eligible. Otherwise only cities whose pollution equals one of the three largest values
        /// qualify: from 5, 9, 3, 9 and 7, the cities at 9, 9 and 7. At least one candidate is
        /// required, because an empty list cannot be indexed.
        /// </summary>
        public virtual int PM_GetHighestCarbonCityId(bool withoutCurrentCity = false, float leoEfficiencyComparer = -1f)
        {
            int cityId = -1;
            List<float> pollutionList = new List<float>();
            List<int> candidateList = new List<int>();
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!PM_IsLeoEfficientDecreaseCarbon(region.regionId, leoEfficiencyComparer))
                    continue;
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (source.CityHealthPoint > 0)
                    {
                        pollutionList.Add(source.PollutionPoints);
                    }
                }
            }
            pollutionList.Sort();
            if (pollutionList.Count < 3)
            {
                foreach (Region region in m_regionDictionary.Values)
                {
                    if (!PM_IsLeoEfficientDecreaseCarbon(region.regionId, leoEfficiencyComparer))
                        continue;
                    foreach (SourceNode source in region.sourceNodeDictionary.Values)
                    {
                        if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                            continue;
                        if (source.CityHealthPoint > 0)
                        {
                            candidateList.Add(source.m_sourceId);
                        }
                    }
                }
            }
            else
            {
                foreach (Region region in m_regionDictionary.Values)
                {
                    if (!PM_IsLeoEfficientDecreaseCarbon(region.regionId, leoEfficiencyComparer))
                        continue;
                    foreach (SourceNode source in region.sourceNodeDictionary.Values)
                    {
                        if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                            continue;
                        if (source.PollutionPoints == pollutionList[pollutionList.Count - 1]
                            || source.PollutionPoints == pollutionList[pollutionList.Count - 2]
                            || source.PollutionPoints == pollutionList[pollutionList.Count - 3])
                        {
                            if (source.CityHealthPoint > 0)
                            {
                                candidateList.Add(source.m_sourceId);
                            }
                        }
                    }
                }
            }
            cityId = candidateList[UnityEngine.Random.Range(0, candidateList.Count)];
            return cityId;
        }

        /// <summary>
        /// Living city with the lowest health, optionally skipping Leo's city. Ties keep the first
        /// city found, and -1 means no city is alive.
        /// </summary>
        public virtual int PM_GetLowestHealthCityId(bool withoutCurrentCity = false)
        {
            long lowestHealth = -1;
            long health = 0;
            int cityId = -1;
            foreach (Region region in m_regionDictionary.Values)
            {
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    health = source.CityHealthPoint;
                    if (lowestHealth == -1 && health > 0)
                    {
                        lowestHealth = health;
                        cityId = source.m_sourceId;
                    }
                    if (health < lowestHealth && health > 0)
                    {
                        lowestHealth = health;
                        cityId = source.m_sourceId;
                    }
                }
            }
            return cityId;
        }

        /// <summary>
        /// Living city with the highest health among regions where Leo is efficient at carbon or
        /// awareness and that have the most learnt abilities. maxLearntCount is a running maximum,
        /// so a region is scanned when its count is at least the largest seen in the regions before
        /// it. If the maximum stays 0, a random living city is returned instead.
        /// </summary>
        public virtual int PM_GetHighestHealthCityId(bool withoutCurrentCity = false, float leoEfficiencyComparer = -1f)
        {
            long highestHealth = -1;
            long health = 0;
            int cityId = -1;
            int maxLearntCount = 0;
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!PM_IsLeoEfficientDecreaseCarbon(region.regionId, leoEfficiencyComparer) && !PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer))
                    continue;
                int learntCount = 0;
                foreach (int abilityId in AbilityManager.Instance.LearntAbilities)
                {
                    if (AbilityManager.Instance.AbilityDictionary[abilityId].belongRegionId == region.regionId)
                    {
                        learntCount++;
                    }
                }
                if (learntCount >= maxLearntCount)
                {
                    maxLearntCount = learntCount;
                }
                else
                {
                    continue;
                }
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    health = source.CityHealthPoint;
                    if (highestHealth == -1 && health > 0)
                    {
                        highestHealth = health;
                        cityId = source.m_sourceId;
                    }
                    if (health > highestHealth && health > 0)
                    {
                        highestHealth = health;
                        cityId = source.m_sourceId;
                    }
                }
            }
            if (maxLearntCount == 0)
            {
                List<int> aliveCities = new List<int>();
                foreach (Region region in m_regionDictionary.Values)
                {
                    foreach (SourceNode source in region.sourceNodeDictionary.Values)
                    {
                        if (source.CityHealthPoint > 0)
                        {
                            aliveCities.Add(source.m_sourceId);
                        }
                    }
                }
                cityId = aliveCities[UnityEngine.Random.Range(0, aliveCities.Count)];
            }
            return cityId;
        }

        /// <summary>
        /// Averages the health of living cities in efficient regions and keeps the cities at or
        /// above that average. Each kept city adds its region's awareness to a list sorted
        /// ascending, and cities whose region awareness equals one of the first three entries
        /// become candidates. With entries 40, 10, 25 and 30, the regions at 10, 25 and 30 qualify.
        /// At least one candidate is required.
        /// </summary>
        public virtual int PM_GetHighestAwarenessPotentialCityID(bool withoutCurrentCity = false, float leoEfficiencyComparer = -1f)
        {
            int cityId = -1;
            long totalHealth = 0;
            int cityCount = 0;
            float averageHealth = 0f;
            List<float> awarenessList = new List<float>();
            List<int> candidateList = new List<int>();
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer))
                    continue;
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (source.CityHealthPoint > 0)
                    {
                        cityCount++;
                        totalHealth += source.CityHealthPoint;
                    }
                }
            }
            // totalHealth / cityCount is long division, so the fraction is dropped before the
            // result becomes a float. A cityCount of 0 throws DivideByZeroException.
            averageHealth = totalHealth / cityCount;
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer))
                    continue;
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (source.CityHealthPoint >= averageHealth)
                    {
                        awarenessList.Add(region.GetRegionResearchAwarenessPoints());
                    }
                }
            }
            awarenessList.Sort();
            if (awarenessList.Count == 1)
            {
                foreach (Region region in m_regionDictionary.Values)
                {
                    if (!PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer))
                        continue;
                    foreach (SourceNode source in region.sourceNodeDictionary.Values)
                    {
                        if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                            continue;
                        if (region.GetRegionResearchAwarenessPoints() == awarenessList[0] && source.CityHealthPoint >= averageHealth)
                        {
                            candidateList.Add(source.m_sourceId);
                        }
                    }
                }
            }
            else if (awarenessList.Count == 2)
            {
                foreach (Region region in m_regionDictionary.Values)
                {
                    if (!PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer))
                        continue;
                    foreach (SourceNode source in region.sourceNodeDictionary.Values)
                    {
                        if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                            continue;
                        if (region.GetRegionResearchAwarenessPoints() == awarenessList[0] || region.GetRegionResearchAwarenessPoints() == awarenessList[1])
                        {
                            if (source.CityHealthPoint >= averageHealth)
                            {
                                candidateList.Add(source.m_sourceId);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (Region region in m_regionDictionary.Values)
                {
                    if (!PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer))
                        continue;
                    foreach (SourceNode source in region.sourceNodeDictionary.Values)
                    {
                        if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                            continue;
                        if (region.GetRegionResearchAwarenessPoints() == awarenessList[0]
                            || region.GetRegionResearchAwarenessPoints() == awarenessList[1]
                            || region.GetRegionResearchAwarenessPoints() == awarenessList[2])
                        {
                            if (source.CityHealthPoint >= averageHealth)
                            {
                                candidateList.Add(source.m_sourceId);
                            }
                        }
                    }
                }
            }
            cityId = candidateList[UnityEngine.Random.Range(0, candidateList.Count)];
            return cityId;
        }

        /// <summary>
        /// Chooses a lab city in three tiers, skipping cities that already hold a lab. First the
        /// healthiest living city in any region with full awareness. Then, among efficient regions
        /// that are not full, the healthiest city of the last region reaching the running maximum
        /// awareness. Finally the healthiest living city anywhere, ignoring efficiency and Leo's
        /// current city. Ties go to the later city because the comparisons use &gt;=; -1 means
        /// every tier failed.
        /// </summary>
        public virtual int PM_GetLabPotentialCity(bool withoutCurrentCity = false, float leoEfficiencyComparer = -1f)
        {
            int cityId = -1;
            long health = -1;
            float maxAwareness = -1f;
            foreach (Region region in m_regionDictionary.Values)
            {
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (region.GetRegionResearchAwarenessPoints() == region.MaxAwareness && source.CityHealthPoint > 0 && health == -1 && !PM_IsLabListContainCity(source.m_sourceId))
                    {
                        cityId = source.m_sourceId;
                        health = source.CityHealthPoint;
                    }
                    if (region.GetRegionResearchAwarenessPoints() == region.MaxAwareness && source.CityHealthPoint >= health && source.CityHealthPoint > 0 && !PM_IsLabListContainCity(source.m_sourceId))
                    {
                        cityId = source.m_sourceId;
                        health = source.CityHealthPoint;
                    }
                }
            }
            if (cityId != -1)
            {
                return cityId;
            }
            health = -1;
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer) || region.GetRegionResearchAwarenessPoints() == region.MaxAwareness)
                    continue;
                if (region.GetRegionResearchAwarenessPoints() >= maxAwareness && region.RegionHealthPoint > 0f)
                {
                    maxAwareness = region.GetRegionResearchAwarenessPoints();
                    // Resetting health lets a region with higher or equal awareness replace the
                    // earlier pick outright.
                    health = -1;
                }
                else
                {
                    continue;
                }
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (source.CityHealthPoint > 0 && health == -1 && !PM_IsLabListContainCity(source.m_sourceId))
                    {
                        cityId = source.m_sourceId;
                        health = source.CityHealthPoint;
                    }
                    if (source.CityHealthPoint >= health && source.CityHealthPoint > 0 && !PM_IsLabListContainCity(source.m_sourceId))
                    {
                        cityId = source.m_sourceId;
                        health = source.CityHealthPoint;
                    }
                }
            }
            if (cityId != -1)
            {
                return cityId;
            }
            health = -1;
            foreach (Region region in m_regionDictionary.Values)
            {
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (source.CityHealthPoint > 0 && health == -1 && !PM_LeoLabList.Contains(source.m_sourceId))
                    {
                        cityId = source.m_sourceId;
                        health = source.CityHealthPoint;
                    }
                    if (source.CityHealthPoint >= health && source.CityHealthPoint > 0 && !PM_LeoLabList.Contains(source.m_sourceId))
                    {
                        cityId = source.m_sourceId;
                        health = source.CityHealthPoint;
                    }
                }
            }
            return cityId;
        }

        /// <summary>
        /// Returns 0 for the empty ids 0 and -1.
        /// </summary>
        public virtual float PM_GetCarbonFromCityId(int sourceId)
        {
            float carbon = 0f;
            if (sourceId == -1 || sourceId == 0)
            {
                return 0f;
            }
            carbon = GetSourceNode(sourceId).PollutionPoints;
            return carbon;
        }

        public virtual float PM_GetHealthFromCityId(int sourceId)
        {
            float health = 0f;
            if (sourceId == -1 || sourceId == 0)
            {
                health = 0f;
            }
            else
            {
                health = GetSourceNode(sourceId).CityHealthPoint;
            }
            return health;
        }

        /// <summary>
        /// Takes a city id and returns the awareness of the region that city belongs to.
        /// </summary>
        public virtual float PM_GetAwarenessFromRegionId(int sourceId)
        {
            float awareness = 0f;
            int regionId = 0;
            if (sourceId == 0 || sourceId == -1)
            {
                return 0f;
            }
            regionId = GetSourceNode(sourceId).GetBelongRegionId();
            awareness = m_regionDictionary[regionId].GetRegionResearchAwarenessPoints();
            return awareness;
        }

        /// <summary>
        /// The region's Leo pollution change, capped at the city's pollution, so 8 against 5 gives
        /// 5. Returns -1 when Leo is in no city.
        /// </summary>
        public virtual float PM_GetLeoCurrentCarbonSpeed()
        {
            float speed = 0f;
            if (CharacterManager.Instance.Leo.StaySourceId == -1)
            {
                return -1f;
            }
            SourceNode source = GetSourceNode(CharacterManager.Instance.Leo.StaySourceId);
            Region region = source.BelongedRegion;
            speed = region.leoPollutionChangeValue;
            if (source.PollutionPoints < speed)
            {
                speed = source.PollutionPoints;
            }
            return speed;
        }

        /// <summary>
        /// The region's Leo awareness change, capped at the room left below MaxAwareness, so 10
        /// with 95 of 100 gives 5. Returns -1 when Leo is in no city.
        /// </summary>
        public virtual float PM_GetLeoCurrentAwarenessSpeed()
        {
            float speed = 0f;
            if (CharacterManager.Instance.Leo.StaySourceId == -1)
            {
                return -1f;
            }
            SourceNode source = GetSourceNode(CharacterManager.Instance.Leo.StaySourceId);
            Region region = source.BelongedRegion;
            speed = region.leoAwarenessChangeValue;
            if (region.GetRegionResearchAwarenessPoints() + speed >= region.MaxAwareness)
            {
                speed = region.MaxAwareness - region.GetRegionResearchAwarenessPoints();
            }
            return speed;
        }

        public virtual float PM_GetCurrentTemperature()
        {
            return WorldTemperature;
        }

        public virtual int PM_GetLeoCurrentCityId()
        {
            return CharacterManager.Instance.Leo.StaySourceId;
        }

        public virtual void PM_SetLeoCurrentCityId(int currentCityId)
        {
            CharacterManager.Instance.Leo.StaySourceId = currentCityId;
        }

        public virtual void PM_SetCCSIncreaseFromLabs(float newCCSIncreaseFromLabs = 0f)
        {
            PM_CCSIncreaseFromLabs = newCCSIncreaseFromLabs;
        }

        public virtual void PM_SetLeoSpeedNewsModifier(float newLeoSpeedNewsModifier = 1f)
        {
            PM_LeoSpeedNewsModifier = newLeoSpeedNewsModifier;
        }

        public virtual Vector3 PM_GetCityPosition(int sourceId)
        {
            Vector3 position = GetSourceNode(sourceId).transform.position;
            return position;
        }

        public virtual GameObject PM_GetCityGameObject(int sourceId)
        {
            GameObject cityObject = GetSourceNode(sourceId).gameObject;
            return cityObject;
        }

        /// <summary>
        /// Returns Leo's ActiveState number, not a bool.
        /// </summary>
        public virtual int PM_IsLeoActive()
        {
            int state = 0;
            state = CharacterManager.Instance.Leo.ActiveState;
            return state;
        }

        public virtual void PM_SetLeoState(int currentState)
        {
            CharacterManager.Instance.Leo.ActiveState = currentState;
        }

        /// <summary>
        /// True if any living, polluting city, optionally excluding Leo's, lies in a region where
        /// Leo reduces carbon efficiently. It scans every city without stopping early.
        /// </summary>
        public virtual bool PM_IsExistCityToDecreaseCarbon(bool withoutCurrentCity = false, float leoEfficiencyComparer = -1f)
        {
            bool isExist = false;
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!PM_IsLeoEfficientDecreaseCarbon(region.regionId, leoEfficiencyComparer))
                    continue;
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (source.CityHealthPoint > 0 && source.PollutionPoints > 0f)
                    {
                        isExist = true;
                    }
                }
            }
            return isExist;
        }

        /// <summary>
        /// True if any living city lies in an efficient region whose awareness is still below its
        /// maximum.
        /// </summary>
        public virtual bool PM_IsExistCityToIncreaseAwareness(bool withoutCurrentCity = false, float leoEfficiencyComparer = -1f)
        {
            bool isExist = false;
            foreach (Region region in m_regionDictionary.Values)
            {
                if (!PM_IsLeoEfficientIncreaseAwareness(region.regionId, leoEfficiencyComparer))
                    continue;
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (source.CityHealthPoint > 0 && region.GetRegionResearchAwarenessPoints() < region.MaxAwareness)
                    {
                        isExist = true;
                    }
                }
            }
            return isExist;
        }

        /// <summary>
        /// Returns true as soon as a living city without a lab is found in a region with full
        /// awareness. Efficiency is not checked here.
        /// </summary>
        public virtual bool PM_IsExistCityToBuildLab(bool withoutCurrentCity = false, float leoEfficiencyComparer = -1f)
        {
            bool isExist = false;
            foreach (Region region in m_regionDictionary.Values)
            {
                foreach (SourceNode source in region.sourceNodeDictionary.Values)
                {
                    if (CharacterManager.Instance.Leo.StaySourceId != -1 && source.m_sourceId == CharacterManager.Instance.Leo.StaySourceId && withoutCurrentCity)
                        continue;
                    if (source.CityHealthPoint > 0 && region.GetRegionResearchAwarenessPoints() == region.MaxAwareness && !PM_LeoLabList.Contains(source.m_sourceId))
                    {
                        isExist = true;
                    }
                    if (isExist)
                    {
                        return isExist;
                    }
                }
            }
            return isExist;
        }

        public virtual bool PM_IsLabListContainCity(int cityId)
        {
            bool isContained = PM_LeoLabList.Contains(cityId);
            return isContained;
        }

        /// <summary>
        /// Increments PM_LeoLabCount on every call, even when the city was already in the list.
        /// </summary>
        public virtual void PM_AddCityInLabList(int cityId)
        {
            PM_InsertInLeoLabList(cityId);
            PM_LeoLabCount++;
        }

        /// <summary>
        /// Decrements only when the city was actually listed.
        /// </summary>
        public virtual void PM_RemoveCityInLabList(int cityId)
        {
            if (PM_LeoLabList.Contains(cityId))
            {
                PM_RemoveFromLeoLabList(cityId);
                PM_LeoLabCount--;
            }
        }

        /// <summary>
        /// Empties the list and zeroes the counter together.
        /// </summary>
        public virtual void PM_ClearCityInLabList()
        {
            PM_LeoLabList.Clear();
            PM_LeoLabCount = 0;
        }

        /// <summary>
        /// Returns -1 for an index outside the list.
        /// </summary>
        public virtual int PM_GetCityFromLabList(int listIndex)
        {
            int cityId = -1;
            if (listIndex < PM_LeoLabList.Count && listIndex >= 0)
            {
                cityId = PM_LeoLabList[listIndex];
            }
            return cityId;
        }

        /// <summary>
        /// Weighted random choice of Leo's next action: 1 reduces carbon, 2 raises awareness, 3
        /// builds a lab. Phase 1 picks between 1 and 2; with weights 3 and 1 the draw is 0..3,
        /// where 0 to 2 give 1 and 3 gives 2. Phase 2 splits the draw into lab, carbon and
        /// awareness bands, in that order. Any other phase returns 0.
        /// </summary>
        public virtual int PM_ActionRandomness(int weightReduceCarbon, int weightIncreaseAware, int weightBuildLab, int phase)
        {
            int action = 0;
            switch (phase)
            {
                case 1:
                    {
                        int totalWeight = weightReduceCarbon + weightIncreaseAware;
                        int random = UnityEngine.Random.Range(0, totalWeight);
                        if (random < weightReduceCarbon)
                        {
                            action = 1;
                        }
                        else
                        {
                            action = 2;
                        }
                    }
                    break;
                case 2:
                    {
                        int totalWeight = weightBuildLab + weightReduceCarbon + weightIncreaseAware;
                        int random = UnityEngine.Random.Range(0, totalWeight);
                        if (random < weightBuildLab)
                        {
                            action = 3;
                        }
                        else if (random >= weightBuildLab && random < weightReduceCarbon + weightBuildLab)
                        {
                            action = 1;
                        }
                        else
                        {
                            action = 2;
                        }
                    }
                    break;
            }
            return action;
        }

        /// <summary>
        /// Uniform integer in timeStandard ± timeOffset, both ends included, so 10 and 2 give 8 to
        /// 12.
        /// </summary>
        public virtual int PM_ActionTimeRandomness(int timeStandard, int timeOffset)
        {
            int time = 0;
            time = UnityEngine.Random.Range(timeStandard - timeOffset, timeStandard + timeOffset + 1);
            return time;
        }
        #endregion

        /// <summary>
        /// Adds a region to the flash set; duplicates are ignored.
        /// </summary>
        public void OnRegisterFlashFogRegion(int regionId)
        {
            if (!_flashFogRegion.Contains(regionId))
            {
                _flashFogRegion.Add(regionId);
            }
        }

        /// <summary>
        /// Removes the region. Whenever the set is then empty, the HUD is told to stop flashing the
        /// temperature bar, even if the region was never registered.
        /// </summary>
        public void OnUnRegisterFlashFogRegion(int regionId)
        {
            if (_flashFogRegion.Contains(regionId))
            {
                _flashFogRegion.Remove(regionId);
            }
            if (_flashFogRegion.Count == 0)
            {
                Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                if (hud != null)
                {
                    hud.OnFlashTemperatureBar(false);
                }
            }
        }

        /// <summary>
        /// Cleared at the end of CalcUpLimitTemperatureByPollution, but only on the path where the
        /// upper limit did not change.
        /// </summary>
        public bool WaitRoundForCalcUpLimitTemperature
        {
            get { return _waitForCalcUpLimitTemperature; }
            set { _waitForCalcUpLimitTemperature = value; }
        }

        public virtual bool GetAnyPollutionAbilityLearned()
        {
            return _isAnyPollutionAbilityLearned;
        }

        public void SetAnyPollutionAbilityLearned(bool isLearned)
        {
            _isAnyPollutionAbilityLearned = isLearned;
        }

        /// <summary>
        /// The upper limit is InitialTempature plus current pollution over the phase's maintain
        /// value, the temperature at which this period's emission would be fully held; 40 over 20
        /// gives InitialTempature + 2. If the limit changed, the HUD buffer bars animate from the
        /// old limit and the method returns. Otherwise they are refreshed only while the limit is
        /// above the current temperature. A missing HUD is logged and ends the call.
        /// </summary>
        public void CalcUpLimitTemperatureByPollution()
        {
			if (globalTable == null)
			{
				globalTable = Singleton <StaticDataManager>.GetInstance().Get<GlobalTableStatic>(Instance.GlobalTableReadLine);
			}
            float totalTemper_Pollution = PollutionAmount;
            float temperUpLimit_value = totalTemper_Pollution / _GetTemperatureMaintainValue();
            float lastUpLimit = _temperatureUpLimit;
            _temperatureUpLimit = globalTable.InitialTempature + temperUpLimit_value;
            if (_temperatureUpLimit != lastUpLimit)
            {
                Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                if (hud == null)
                {
                    Debug.LogError("HUD is null!!!");
                    return;
                }
                hud.OnUpdateTemperatureBufferBar(lastUpLimit, true);
                hud.OnUpdateTemperatureBufferFlashBar(lastUpLimit);
                return;
            }
            if (_temperatureUpLimit > WorldTemperature)
            {
                Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                if (hud == null)
                {
                    Debug.LogError("HUD is null!!!");
                    return;
                }
                hud.OnUpdateTemperatureBufferBar(lastUpLimit, true);
                hud.OnUpdateTemperatureBufferFlashBar(lastUpLimit);
            }
            WaitRoundForCalcUpLimitTemperature = false;
        }

        public float GetUpLimitTemperatureForHUD()
        {
            return _temperatureUpLimit;
        }

        /// <summary>
        /// Key for a save item, so MONTH gives "5".
        /// </summary>
        protected string T (SaveLoadItem item) {
            return ((int)item).ToString ();
        }

        /// <summary>
        /// Writes the world state into a dictionary keyed by T(...). Dictionaries become lists of
        /// {"K": key, "V": value} maps, and regions, harbors, blocks, news and chart samples
        /// serialize themselves. Phases are written as Int16 values computed from the current
        /// temperature, not from the phase trackers.
        /// </summary>
        public virtual Dictionary<string, object> Serialize(SerializationContext context)
        {
            var result = new Dictionary<string, object>();
            var regionList = new List<object>();
            foreach (var r in m_regionDictionary)
            {
                Dictionary<string, object> kv = new Dictionary<string, object>();
                kv["K"] = r.Key;
                kv["V"] = r.Value.Serialize(context);
                regionList.Add(kv);
            }
            result[T (SaveLoadItem.REGIONDICTIONARY)] = regionList;

            result[T (SaveLoadItem.MAXAWSLIST )] = maxAwarenessPointsList;

            var harborDataList = new List<object>();
            foreach (var r in harborDatas) {
                Dictionary<string, object> kv = new Dictionary<string, object>();
                kv["K"] = r.Key;
                kv["V"] = r.Value.Serialize(context);
                harborDataList.Add(kv);
            }
            result[T (SaveLoadItem.HARBORDATAS)] = harborDataList;

            var topNewsLists = new List<object>();
            foreach (var n in topNewsList) {
                topNewsLists.Add(n.Serialize(context));
            }
            result[T (SaveLoadItem.TOPNEWS )] = topNewsLists;

            var dlist = new List<object>();
            var tempTable = new Dictionary<string, float>();
            foreach (var d in worldDataDic) {
                Dictionary<string, object> kv = new Dictionary<string, object>();
                kv["K"] = d.Key;
                // When each sample is written, tempTable still holds the previous sample's eight
                // values (it is empty for the first) and is refreshed afterwards. Deserialize
                // fills it the same way, so both sides depend on walking the samples in ascending
                // month order.
                kv["V"] = d.Value.Serialize(context,tempTable);
                tempTable["0"] = d.Value.cityNumbers;
                tempTable["1"] = d.Value.populations;
                tempTable["2"] = d.Value.ccpProgress;
                tempTable["3"] = d.Value.awareness;
                tempTable["4"] = d.Value.research;
                tempTable["5"] = d.Value.tempIncrease;
                tempTable["6"] = d.Value.carbonEmission;
                tempTable["7"] = d.Value.currency;
                dlist.Add(kv);
            }
            result[T (SaveLoadItem.WDATALIST )] = dlist;
            result[T (SaveLoadItem.MONTH )] = month;
            result[T (SaveLoadItem.ISCCPSTART)] = _isCCPStart;

            var blockList = new List<object>();
            foreach (var r in m_blockDictionary)
            {
                Dictionary<string, object> kv = new Dictionary<string, object>();
                kv["K"] = r.Key;
                kv["V"] = r.Value.Serialize(context);
                blockList.Add(kv);
            }
            result[T (SaveLoadItem.BLOCKDICTIONARY) ] = blockList;

            int _gamePhase = (int)CurrentGamePhase;
            result[T (SaveLoadItem.GAMEPHASE) ] = (Int16)_gamePhase;
            int _tempPhase = (int)CurrentTemperaturePhase;
            result[T (SaveLoadItem.TEMPPHASE) ] = (Int16)_tempPhase;
            result[T (SaveLoadItem.ISSHOWWORLDLINK) ] = _isShowWorldLink;
            result[T (SaveLoadItem.PHASEADDUPVALUE) ] = _phaseAddupValue;
            result[T (SaveLoadItem.MAXPOLLUTERATE) ] = _maxPolluteRate;
            result[T (SaveLoadItem.STARTREGIONCHOOSED )] = _startRegionChoosed;
            result[T (SaveLoadItem.STARTREGIONID )] = _startRegionId;
            result[T (SaveLoadItem.POLLUTIONTOTALAMOUNT) ] = _pollutionTotalAmount;
            result[T (SaveLoadItem.DELTATEMPERATURE) ] = _deltaTemperature;
            result[T (SaveLoadItem.POPULATIONGROWTHTIMES) ] = _PopulationGrowthTimes;
            result[T (SaveLoadItem.HASOPENEDABILITY )] = hasOpenedAbility;
            result[T (SaveLoadItem.TEMPERATUREUPLIMIT )] = _temperatureUpLimit;
            result[T (SaveLoadItem.REDUCECCSBYSKILLS )] = ReduceCCSBySkills;
            result[T (SaveLoadItem.EARTHACTIONTOTALTIMES )] = EarthActionTotalTimes;
            result[T (SaveLoadItem.EARTHACTIONFAILTIMES )] = EarthActionFailTimes;
            result[T (SaveLoadItem.PM_LEOCURRENTPHASE )] = PM_LeoCurrentPhase;
            result[T (SaveLoadItem.PM_GAMESTATEFLAG) ] = PM_GameStateFlag;
            result[T (SaveLoadItem.PM_LEOLABCOUNT) ] = PM_LeoLabCount;
            result[T (SaveLoadItem.PM_LEOLABLIST) ] = PM_LeoLabList;
            result[T (SaveLoadItem.PM_LEOEMISSIONTHRESHOLD) ] = PM_LeoEmissionThreshold;
            result[T (SaveLoadItem.PM_LEOAWARENESSTHRESHOLD) ] = PM_LeoAwarenessThreshold;
            result[T (SaveLoadItem.PM_LEOACTIONMODE) ] = PM_LeoActionMode;
            result[T (SaveLoadItem.PM_LEOAPPEARINTERVAL) ] = PM_LeoAppearInterval;
            result[T (SaveLoadItem.PM_LEOREAPPEARINTERVAL) ] = PM_LeoReAppearInterval;
            result[T (SaveLoadItem.PM_LEOCURRENTACTIONINTERVAL) ] = PM_LeoCurrentActionInterval;
            result[T (SaveLoadItem.PM_LEOCURRENTACTIONINTERVAL_MAX)] = PM_LeoCurrentActionInterval_Max;
            result[T (SaveLoadItem.PM_LEOCURRENTDISAPPEARWAIT)] = PM_LeoCurrentDisappearWait;
            result[T (SaveLoadItem.PM_LEOCURRENTDISAPPEARWAIT_MAX)] = PM_LeoCurrentDisappearWait_Max;
            result[T (SaveLoadItem.MAXTUTORIALLAYOUT)] = maxTutorialLayout;
            result[T (SaveLoadItem.TUTORIALLAYOUTORDER )] = tutorialLayoutOrder;
            // Stored under a literal key, not a SaveLoadItem ordinal.
            result["temperatureGetVFXManager"] = temperatureGetVFXManager.Serialize(context);
            result[T (SaveLoadItem.WORLDREACTIONMANAGER)] = _worldReactionManager.Serialize(context);
            result[T (SaveLoadItem.STOREDCARBONTHISTURN)] = _storedCarbonThisTurn;
            result[T (SaveLoadItem.ISANYPOLLUTIONABILITYLEARNED)] = _isAnyPollutionAbilityLearned;
            // Countdown starts are saved as K/V pairs. On load they overwrite entries that Reset
            // created rather than duplicating them.
            var countDownList = new List<object>();
            foreach (var d in _countDownDictionary)
            {
                Dictionary<string, object> kv = new Dictionary<string, object>();
                kv["K"] = d.Key;
                kv["V"] = d.Value;
                countDownList.Add(kv);
            }
            result[T (SaveLoadItem.AWARENESSPREVENTCOUNTDOWN)] = countDownList;
            result[T (SaveLoadItem.PREVGAMEPHASEFORNEWS)] = (Int16)_prevGamePhaseForNews;
            result[T (SaveLoadItem.ISFIRSTCLICKTOKEN)] = IsFirstClickToken;

            return result;
        }

        /// <summary>
        /// Restores state into the objects Initialize built: region, harbor and block entries are
        /// matched by key, and saved keys with no live object are ignored. maxAwarenessPointsList,
        /// topNewsList, tutorialLayoutOrder and PM_LeoLabList are appended to, not replaced. Chart
        /// samples for a month already present are logged and skipped.
        /// </summary>
        public virtual void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            globalTable = Singleton<StaticDataManager>.Instance.Get<GlobalTableStatic>(Instance.GlobalTableReadLine); 
            var regionList = data[T (SaveLoadItem.REGIONDICTIONARY)] as List<object>;
            // A value that is not a List<object> becomes null through the as cast, and the loop
            // condition then skips it.
            for (int i = 0; regionList != null && i < regionList.Count; ++i)
            {
                var r = regionList[i] as Dictionary<string, object>;
                var k = Convert.ToInt32(r["K"]);
                Region v = null;
                if (m_regionDictionary.TryGetValue(k, out v))
                {
                    var ctx = new CWDictionary<string, object>(r["V"] as Dictionary<string, object>);
                    v.Deserialize(context, ctx);
                }
            }

            var maxAwsList = data[T (SaveLoadItem.MAXAWSLIST )] as List<object>;
            for (int i = 0; maxAwsList != null && i < maxAwsList.Count; ++i) {
                maxAwarenessPointsList.Add(Convert.ToSingle(maxAwsList[i]));
            }

            var topNewsLists = data[T (SaveLoadItem.TOPNEWS )] as List<object>;
            for (int i = 0; topNewsLists != null && i <topNewsLists.Count; ++i) {
                TopNews tp = new TopNews();
                CWDictionary<string,object> dic = new CWDictionary<string, object>(topNewsLists[i] as Dictionary<string, object>);
                tp.Deserialize(context,dic);
                topNewsList.Add(tp);
            }
            var dlist = data[T (SaveLoadItem.WDATALIST )] as List<object>;
            var tempTable = new Dictionary<string, float>();
            for (int i = 0; dlist != null && i < dlist.Count; ++i)
            {
                var kvSet = dlist[i] as Dictionary<string, object>;
                var key = Convert.ToInt32(kvSet["K"]);
                var value = new DataCollection();
                value.Deserialize(context,kvSet["V"] as Dictionary<string, object>,tempTable);
                tempTable["0"] = value.cityNumbers;
                tempTable["1"] = value.populations;
                tempTable["2"] = value.ccpProgress;
                tempTable["3"] = value.awareness;
                tempTable["4"] = value.research;
                tempTable["5"] = value.tempIncrease;
                tempTable["6"] = value.carbonEmission;
                tempTable["7"] = value.currency;
                if (!worldDataDic.ContainsKey(key))
                    worldDataDic.Add(key, value);
                else
                    Debug.LogWarning("Deserialize error");
            }
            month = Convert.ToInt16(data[T (SaveLoadItem.MONTH )]);
            _isCCPStart = Convert.ToBoolean (data [T (SaveLoadItem.ISCCPSTART)]);

            var harborDataList = data[T (SaveLoadItem.HARBORDATAS)] as List<object>;
            for (int i = 0; harborDataList != null && i < harborDataList.Count; ++i)
            {
                var kvSet = harborDataList[i] as Dictionary<string, object>;
                var k = Convert.ToInt32(kvSet["K"]);
                HarborData v = null;
                if (harborDatas.TryGetValue(k, out v))
                {
                    var dic = new CWDictionary<string, object>(kvSet["V"] as Dictionary<string, object>);
                    v.Deserialize(context, dic);
                }
            }

            var blockList = data[T (SaveLoadItem.BLOCKDICTIONARY) ] as List<object>;
            for (int i = 0; blockList != null && i < blockList.Count; ++i)
            {
                var kvSet = blockList[i] as Dictionary<string, object>;
                var k = Convert.ToInt32(kvSet["K"]);
                Block v = null;
                if (m_blockDictionary.TryGetValue(k, out v))
                {
                    var dic = new CWDictionary<string, object>(kvSet["V"] as Dictionary<string, object>);
                    v.Deserialize(context,dic);
                }
            }

            // Moves the halo from its current phase to the saved one, firing the matching
            // transition trigger.
            TemperaturePhase _tempPhase = (TemperaturePhase)Convert.ToInt16(data[T (SaveLoadItem.TEMPPHASE )]);
            _CheckAtmosphereHalo(_tempPhase);
            _isShowWorldLink = Convert.ToBoolean(data[T (SaveLoadItem.ISSHOWWORLDLINK)]);
            _phaseAddupValue = Convert.ToSingle(data[T (SaveLoadItem.PHASEADDUPVALUE)]);
            _maxPolluteRate = Convert.ToSingle(data[T (SaveLoadItem.MAXPOLLUTERATE)]);
            _startRegionChoosed = Convert.ToBoolean(data[T (SaveLoadItem.STARTREGIONCHOOSED)]);
            _startRegionId = Convert.ToInt32(data[T (SaveLoadItem.STARTREGIONID)]);
            _pollutionTotalAmount = Convert.ToSingle(data[T (SaveLoadItem.POLLUTIONTOTALAMOUNT)]);
            _deltaTemperature = Convert.ToSingle(data[T (SaveLoadItem.DELTATEMPERATURE)]);
            _PopulationGrowthTimes = Convert.ToInt32(data[T (SaveLoadItem.POPULATIONGROWTHTIMES)]);
            hasOpenedAbility = Convert.ToBoolean(data[T (SaveLoadItem.HASOPENEDABILITY )]);
            EarthActionTotalTimes = Convert.ToInt32(data[T (SaveLoadItem.EARTHACTIONTOTALTIMES )]);
            EarthActionFailTimes = Convert.ToInt32(data[T (SaveLoadItem.EARTHACTIONFAILTIMES )]);

            _temperatureUpLimit = Convert.ToSingle(data[T (SaveLoadItem.TEMPERATUREUPLIMIT )]);
            ReduceCCSBySkills = Convert.ToSingle(data[T (SaveLoadItem.REDUCECCSBYSKILLS )]);

            var reactionManager = new CWDictionary<string, object>(data[T (SaveLoadItem.WORLDREACTIONMANAGER)] as Dictionary<string, object>);
            _worldReactionManager.Deserialize(context,reactionManager);

            maxTutorialLayout = Convert.ToInt32(data[T (SaveLoadItem.MAXTUTORIALLAYOUT)]);
            var layoutOrder = data[T (SaveLoadItem.TUTORIALLAYOUTORDER )] as List<object>;
            for (int i = 0;layoutOrder != null && i < layoutOrder.Count; ++i) {
                tutorialLayoutOrder.Add(Convert.ToInt32(layoutOrder[i]));
            }

            PM_LeoCurrentPhase = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOCURRENTPHASE )]);
            PM_GameStateFlag = Convert.ToInt32(data[T (SaveLoadItem.PM_GAMESTATEFLAG)]);
            PM_LeoLabCount = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOLABCOUNT)]); 
            PM_LeoEmissionThreshold = Convert.ToSingle(data[T (SaveLoadItem.PM_LEOEMISSIONTHRESHOLD)]);
            PM_LeoAwarenessThreshold = Convert.ToSingle(data[T (SaveLoadItem.PM_LEOAWARENESSTHRESHOLD)]); 
            PM_LeoActionMode = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOACTIONMODE)]);
            PM_LeoAppearInterval = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOAPPEARINTERVAL)]);
            PM_LeoReAppearInterval = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOREAPPEARINTERVAL)]);
            PM_LeoCurrentActionInterval = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOCURRENTACTIONINTERVAL)]);
            PM_LeoCurrentActionInterval_Max = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOCURRENTACTIONINTERVAL_MAX)]);
            PM_LeoCurrentDisappearWait = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOCURRENTDISAPPEARWAIT)]);
            PM_LeoCurrentDisappearWait_Max = Convert.ToInt32(data[T (SaveLoadItem.PM_LEOCURRENTDISAPPEARWAIT_MAX)]);

            _storedCarbonThisTurn = Convert.ToSingle(data[T (SaveLoadItem.STOREDCARBONTHISTURN)]);
            _isAnyPollutionAbilityLearned = Convert.ToBoolean(data[T (SaveLoadItem.ISANYPOLLUTIONABILITYLEARNED)]);
            _prevGamePhaseForNews = (GamePhase)Convert.ToInt16(data[T (SaveLoadItem.PREVGAMEPHASEFORNEWS)]);
            // _lastGamePhase is not restored. The restored news phase and this saved phase keep
            // the next CheckGamePhase from repeating the news or the analytics log, though it
            // still dispatches the phase-change event when the phases differ.
            _gamePhaseBeforeSave = (GamePhase)Convert.ToInt16(data[T (SaveLoadItem.GAMEPHASE)]);
            IsFirstClickToken = Convert.ToBoolean(data[T (SaveLoadItem.ISFIRSTCLICKTOKEN)]);

            var countDownList = data[T (SaveLoadItem.AWARENESSPREVENTCOUNTDOWN)] as List<object>;
            for (int i = 0; countDownList != null && i < countDownList.Count; ++i)
            {
                Dictionary<string, object> kv = new Dictionary<string, object>();
                kv = countDownList[i] as Dictionary<string, object>;
                var k = Convert.ToInt32(kv["K"]);
                var v = Convert.ToInt32(kv["V"]);
                if(!_countDownDictionary.ContainsKey(k))
                    _countDownDictionary.Add(k, v);
                else
                    _countDownDictionary[k] = v;
            }
            //Leo LabList
            var labList = data[T (SaveLoadItem.PM_LEOLABLIST)] as List<object>;
            for (int i = 0; labList != null && i < labList.Count; i++) {
                PM_LeoLabList.Add(Convert.ToInt32(labList[i]));
            }

            // A save made after the start region was picked reselects that region. Otherwise the
            // camera goes back to sightseeing so one can be chosen.
            if (_startRegionChoosed)
            {
                SetCurrentSelectRegion(_startRegionId);
            }
            else
            {
                CameraControl.Instance.InSightseeing = true;
            }
            // Fog is shown for every living city in both cases.
            _ShowAllFogForStartRegion();
        }

        #region Fog-Display Requirement

        /// <summary>
        /// Asks each region to refresh its boundary transparency.
        /// </summary>
        public void UpdateFogDisplayFromAwareness()
        {
            foreach (Region region in GetRegionDictionary().Values)
            {
                region.UpdateBoundaryTransparency();
            }
        }

        #region Debug 
        public float testLV1;
        public bool IsFogTestOn { get { return _isFogTest; } }
        #endregion

        #endregion

        #region 特效显示时的地球高亮显示
        #region 配置参数
        public Color highlightColorTutorail;
        public Material m_linkline_both;//文化和经济路线材质
        public Material m_linkline_cultural;//文化路线材质
        public Material m_linkline_economic; //经济路线材质
        public GameObject m_earthHaloPrefab; 
        public Material m_earthHaloMat_1; //大气层材质
        public Material m_earthHaloMat_2; //大气层材质
        public Material m_earthHaloMat_3; //大气层材质

		public LayerMask m_regionCollisionLayer;
        public Transform m_regionMeshes;        
        /// <summary>
        /// Instantiated by _InitModelData. m_planetEarth holds the instance, and its position is
        /// the center used to orient cities.
        /// </summary>
        public Transform planetEarthPrefab;
        [HideInInspector]
        public Transform m_planetEarth;
        protected bool _isShowEconomyLink = false;
        protected bool _isShowWorldLink = false;
        protected bool _isFogTest = false;

        public Material m_purpleFog;

        public Material m_redFog;

        #endregion

        #region Outline Render

        public Material outlineMat;
        public Color colorDevil;
        public Color colorDevil_sel;
        public Color colorLeo;
        public Color colorLeo_sel;
        public Color colorNeutral;
        public Color colorNeutral_sel;
        public Color colorDead;
        public Color colorDead_sel;
        #endregion
        #region 效果物体

        protected Dictionary<EOutlineMat, Material> m_outlineMatDic;
		/// <summary>
		/// Halo instance created by CreateAtmosphereHalo. Reset and the halo methods read its
		/// Animator, so it has to exist before they run.
		/// </summary>
		protected GameObject _m_earthHalo;

		#endregion
		#endregion

		#region WorldManager-Exclusively function
		/// <summary>
		/// Game time since PlayDFPCoroutine paid its last coin.
		/// </summary>
		protected float _DFPVfxDelayCounter;
		[SerializeField]
		protected float _DFPVfxDelayInterval = 0.3f;

		/// <summary>
		/// The last clicked object and its real time, kept for double-click detection in
		/// _OnEarthPointerClickInternal.
		/// </summary>
		protected GameObject _lastClickObject;
		protected float _lastClickTime;
		protected bool _waitForCalcUpLimitTemperature;

		/// <summary>
		/// Pays out coinCount coins one at a time. The counter starts at the interval, so the first
		/// coin comes as soon as the coroutine starts, then one each time TimeManager game time
		/// adds another interval. Each coin spawns a pooled effect at the city and adds
		/// OneCoinValue, cast to int, to the dark force points. With 3 coins and 0.3 seconds, coins
		/// land at about 0, 0.3 and 0.6.
		/// </summary>
		private IEnumerator PlayDFPCoroutine (int regionId, int coinCount, int cityId)
		{
			_DFPVfxDelayCounter = _DFPVfxDelayInterval;
			while (coinCount > 0) {
				_DFPVfxDelayCounter += TimeManager.Instance.deltaTime;
				if (_DFPVfxDelayCounter >= _DFPVfxDelayInterval) {					
					GameObject routineObj = SimpleObjectPool.Instance.SpawnObject (EPoolObjectType.COIN_COLLECT_NORMAL);
					routineObj.transform.position = GetSourceNode (cityId).gameObject.transform.position;
					DarkForceManager.Instance.IncreaseDFP ((int)WorldManager.Instance.OneCoinValue);
                    coinCount--;
					_DFPVfxDelayCounter = 0f;
				}
				yield return null;
			}
		}

		public virtual void DealWithCoinForFirstSkill (int regionId)
		{
		}

		public virtual bool IsShowDisasterButtonAtBeginning()
		{
			return _isShowDisasterButtonAtBeginning;
		}

		/// <summary>
		/// Runs the payout as a coroutine on this component. It stops if the GameObject is
		/// deactivated or destroyed before all coins are paid.
		/// </summary>
		public virtual void ManuallyCreateCoin (int regionId, int coinCount, int cityId)
		{
			StartCoroutine (PlayDFPCoroutine (regionId, coinCount, cityId));
		}

		/// <summary>
		/// Adds token to the disaster point manager.
		/// </summary>
		public virtual void ManuallyCreateBubble (int cityId, int token)
		{
			var source = GetSourceNode (cityId);
			DisasterManager.Instance.disasterPointManager.Increase (token);
		}

		/// <summary>
		/// Selects a region and, before a start region is chosen, drives the start-region preview.
		/// The click event is dispatched first, even if the index does not change. A real index
		/// fills the info panel from localized texts and first-skill percentages, but only if a
		/// mouse ray hits the MapRegion layer; -1 closes the panels and hides the fog layer.
		/// Selecting the current region stops after that, so re-clicking a candidate refreshes the
		/// preview.
		/// </summary>
		public virtual void SetCurrentSelectRegion(int index)
		{
            // Record click event
            EventManager.Instance.DispatchEvent(new ClickOnWorldEventArgs(index));

            if (!StartRegionChoosed)
			{
				if (index != -1)
				{
                    // Setup 
                    string regionNameKey = "LOC_Region_Capital_00" + index;
                    string regionFirstHintKey = "LOC_UI_Region_FirstHint_00" + index;
                    string confirmButtonTextKey = "LOC_Tutorial_ConfirmButton_StartRegion";
                    string regionName = LocalizationManager.Instance.GetText(regionNameKey);
                    string firstHint = LocalizationManager.Instance.GetText(regionFirstHintKey);
                    string confirmButtonText = LocalizationManager.Instance.GetText(confirmButtonTextKey);
                    string firstQuestion = LocalizationManager.Instance.GetText("LOC_UI_Currency_Retrieving_Speed_Title")
                                                        + LocalizationManager.Instance.GetText("LOC_UI_Currency_Retrieving_Speed_" + index.ToString("D2"));
                    string secondQuestion = LocalizationManager.Instance.GetText("LOC_UI_Carbon_Emission_Limitation_Title")
                                                        + LocalizationManager.Instance.GetText("LOC_UI_Carbon_Emission_Limitation_" + index.ToString("D2"));
                    string question = firstQuestion + "\n" + secondQuestion;

                    Region region = m_regionDictionary[index];

                    float firstSkillProfitPercent = 0.0f;
                    float firstSKillCarbonReducePercent = 0.0f;
                    float firstSkillAwarenessReducePercent = 0.0f;
                    region.GetFirstSkillPercentage(ref firstSkillProfitPercent, ref firstSKillCarbonReducePercent, ref firstSkillAwarenessReducePercent);

                    RegionTableStatic regionTable = Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(index);

                    string carbonMessage = LocalizationManager.Instance.GetText(regionTable.LocCarbonoverview);
                    string awarenessMessage = LocalizationManager.Instance.GetText(regionTable.LocAwarenessoverview);
                    string financeMessage = LocalizationManager.Instance.GetText(regionTable.LocProfitoverview);

					RaycastHit hit;
					Ray ray = CameraControl.Instance.targetCamera.ScreenPointToRay (Input.mousePosition);
					// Mask with only the MapRegion layer bit set. The hit point anchors both
					// panels.
					LayerMask layer = 1<< LayerMask.NameToLayer ("MapRegion");
					if (Physics.Raycast (ray, out hit, Mathf.Infinity, layer)) {
                        var infoPanel = (UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD);
                        infoPanel.startRegionObj.gameObject.SetActive(true);
                        infoPanel.SetStartRegionInfo(hit.point, regionName, firstHint, carbonMessage, awarenessMessage, financeMessage,
                            firstSkillProfitPercent, firstSKillCarbonReducePercent, firstSkillAwarenessReducePercent, question, confirmButtonText);

                        var startRegionConfirmPanel = UIManager.Instance.ShowPanel(UIPanelType.Start_Region, true) as Panel_StartRegionButton;
                        startRegionConfirmPanel.SetPosition(hit.point);
                        // Shows fog only for the previewed region's cities.
                        _ShowFogForStartRegion(index);
					}
				}
				else
				{
                    var infoPanel = (UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD);
                    if (infoPanel != null)
                        infoPanel.startRegionObj.gameObject.SetActive(false);
                    UIManager.Instance.ShowPanel(UIPanelType.Start_Region, false);
					_ShowHideFogMask(false);
				}
			}
			if (_currentSelectRegion == index)
			{
				return;
			}
			// The boundary update reads the old selection, so it runs before the new index is
			// stored.
			_UpdateBoundaryVisualEffects(index);
			_currentSelectRegion = index;
			if ((UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD) != null)
				(UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD).DisplayRegionInform (index);
		}

		/// <summary>
		/// Switches the billboard icon of every city. The billboard panel must exist and hold an
		/// icon for each city.
		/// </summary>
		public void SwitchSourceIconCanvasBlock(bool isTurnOn)
		{
			Panel_SourceBillboard sBillboard = UIManager.Instance.GetPanel (UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
			foreach (var r in m_regionDictionary.Values) {
				foreach (var s in r.sourceNodeDictionary.Values) {
					SourceIcon sIcon = sBillboard.GetSourceIcon (s.m_sourceId);
					sIcon.OnSwitchSourceIconCanvasBlock (isTurnOn);
				}
			}
		}

		/// <summary>
		/// Shows the first fog transform of every living city and hides it for destroyed ones, then
		/// enables the fog layer on the camera.
		/// </summary>
		protected void _ShowAllFogForStartRegion () {
			foreach (Region region in m_regionDictionary.Values)
			{
                foreach (var source in m_regionDictionary[region.regionId].sourceNodeDictionary.Values) {
                    if (source.GetIsDestroyed()) {
                        source.fogTransDictionary[0].gameObject.SetActive(false);
                    } else {
                        source.fogTransDictionary[0].gameObject.SetActive(true);
                    }
                }
			}
			_ShowHideFogMask(true);
		}

        /// <summary>
        /// Shows the first fog transform only for the cities of regionId and hides all others, then
        /// enables the fog layer.
        /// </summary>
        protected void _ShowFogForStartRegion(int regionId)
        {
            foreach (Region region in m_regionDictionary.Values)
            {
                bool value = false;
                if (regionId == region.regionId)
                {
                    value = true;
                }
                foreach (var source in m_regionDictionary[region.regionId].sourceNodeDictionary.Values)
                {
                    source.fogTransDictionary[0].gameObject.SetActive(value);
                }
            }
            _ShowHideFogMask(true);
        }

        /// <summary>
        /// Adds or removes the PollutionFog layer bit in the target camera's culling mask. If that
        /// layer were index 9, the bit would be 512: it is ORed in to show the fog and masked out
        /// with its complement to hide it.
        /// </summary>
        protected void _ShowHideFogMask(bool isShow)
        {
            if (isShow)
            {
                var value = 1 << LayerMask.NameToLayer("PollutionFog");
                CameraControl.Instance.targetCamera.cullingMask |= value;
            }
            else
            {
                var value = ~(1 << LayerMask.NameToLayer("PollutionFog"));
                CameraControl.Instance.targetCamera.cullingMask &= value;
            }
        }
        #endregion 世界数据访问方法
    }
}
