using System.Collections.Generic;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The scenario scene's own start: when the scene has loaded it builds what the scene holds
    /// (the camera rig, the in-game UI and the scenario's managers, choosing their variant classes
    /// by scenario, with the prefabs and settings of their inspector), initialises the managers
    /// in order, loads the saved game when continuing, tells SceneManager the scenario is ready
    /// and from then on drives the game clock every frame.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        #region Scene assets (paths under Resources)
        public const string PREFAB_PLANET_EARTH = "Prefabs/PlanetEarth";
        public const string PREFAB_HUD_VFX_CANVAS = "Prefabs/HUDVFXCanvas";
        public const string PREFAB_EARTH_HALO = "Prefabs/EarthHalo";
        public const string PREFAB_BLOCK_INDICATOR = "Prefabs/BlockIndicator";
        public const string PREFAB_MONEY_PACK = "Prefabs/MoneyPack";
        public const string PREFAB_TEMPERATURE_GET_VFX = "Prefabs/TemperatureGetVFX";
        public const string PREFAB_LEO = "Prefabs/CharacterLeo";
        public const string MATERIAL_OUTLINE = "Materials/Outline";
        public const string SPRITE_LANDSCAPE_FOLDER = "UI_Image/Landscape/";
        #endregion

        private static GameManager _instance;

        private readonly List<MonoBehaviour> _managers = new List<MonoBehaviour>();
        private bool _isPlaying;

        public static GameManager instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The scenario's managers, in the order they were made and initialised.
        /// </summary>
        public List<MonoBehaviour> Managers
        {
            get { return _managers; }
        }

        #region MonoBehaviour Methods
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
            // The pool is kept across loads; what the scenario spawned from it goes with the scene.
            SimpleObjectPool.Instance.Reset();
        }

        private void Start()
        {
            EScenarioType scenario = ScenarioManager.Instance.CurrentScenarioType;
            _CreateSceneObjects();
            _CreateManagers(scenario);
            _SetWorldSettings(WorldManager.Instance, scenario);
            CharacterManager.Instance.LeoPrefab = Resources.Load<CharacterLeo>(PREFAB_LEO);
            _InitializeManagers();

            // A new game replaces the game that was saved, as the start menu warned.
            if (ScenarioManager.Instance.IsStartNewGame)
            {
                Singleton<SaveLoadManager>.Instance.Delete(false);
            }
            else
            {
                Singleton<SaveLoadManager>.Instance.Load(false);
                _ResumeLoadedGame(scenario);
            }

            UIManager.Instance.ShowPanel(UIPanelType.InGame_HUD);
            SoundManager.Instance.HandleLevel((int)SceneManager.Instance.GetCurrentSceneType);
            _isPlaying = true;
            SceneManager.Instance.OnScenarioInitialized();
        }

        private void Update()
        {
            if (!_isPlaying)
            {
                return;
            }
            TimeManager.Instance.OnUpdate();
            Singleton<FPSChecker>.Instance.OnUpdate(Time.unscaledDeltaTime);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Ends the scenario for good without a result (the tutorial skipped): the clock stops, a
        /// tutorial counts as finished and the profile is saved.
        /// </summary>
        public void EndGame()
        {
            _isPlaying = false;
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
            if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.TUTORIAL)
            {
                ScenarioManager.Instance.IsTutorialFinished = true;
            }
            Singleton<SaveLoadManager>.Instance.Save(true);
        }

        /// <summary>
        /// Stops driving the game and goes back to the title screen.
        /// </summary>
        public void QuitGame()
        {
            _isPlaying = false;
            ScenarioManager.Instance.ExitScenario();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The event hub, the in-game UI on "UI" (with its "UICamera") and the camera rig:
        /// "CameraObject" / "CameraContainer" / "EarthCamera", plus "EarthUICamera" and
        /// "PopupCamera".
        /// </summary>
        private void _CreateSceneObjects()
        {
            _AddManager<EventManager>("EventManager");
            _AddManager<UIManager>("UI");

            new GameObject("EarthUICamera").AddComponent<Camera>();
            new GameObject("PopupCamera").AddComponent<Camera>();
            GameObject rig = new GameObject("CameraObject");
            GameObject container = new GameObject("CameraContainer");
            container.transform.SetParent(rig.transform, false);
            GameObject earthCamera = new GameObject("EarthCamera");
            earthCamera.tag = "MainCamera";
            earthCamera.transform.SetParent(container.transform, false);
            earthCamera.AddComponent<Camera>();
            rig.AddComponent<CameraControl>();
        }

        /// <summary>
        /// One object per manager, with the variant class of the scenario.
        /// </summary>
        private void _CreateManagers(EScenarioType scenario)
        {
            switch (scenario)
            {
                case EScenarioType.TUTORIAL:
                    _AddManager<WorldManager_Tutorial>("WorldManager");
                    break;
                case EScenarioType.SCENARIO2:
                    _AddManager<WorldManager_Scenario2>("WorldManager");
                    break;
                case EScenarioType.SCENARIO4:
                    _AddManager<WorldManager_Scenario4>("WorldManager");
                    break;
                default:
                    _AddManager<WorldManager>("WorldManager");
                    break;
            }

            if (scenario == EScenarioType.SCENARIO2)
            {
                _AddManager<AbilityManager_Scenario2>("AbilityManager");
                _AddManager<DarkForceManager_Scenario2>("DarkForceManager");
                _AddManager<DisasterSequenceManager_Scenario2>("DisasterSequenceManager");
            }
            else
            {
                _AddManager<AbilityManager>("AbilityManager");
                _AddManager<DarkForceManager>("DarkForceManager");
                _AddManager<DisasterSequenceManager>("DisasterSequenceManager");
            }

            if (scenario == EScenarioType.SCENARIO4)
            {
                _AddManager<CharacterManager_Scenario4>("CharacterManager");
            }
            else
            {
                _AddManager<CharacterManager>("CharacterManager");
            }

            _AddManager<NewsManager>("NewsManager");
            _AddManager<DisasterManager>("DisasterManager");

            if (scenario == EScenarioType.SCENARIO6)
            {
                _AddManager<TimeManager_Scenario6>("TimeManager");
            }
            else
            {
                _AddManager<TimeManager>("TimeManager");
            }

            switch (scenario)
            {
                case EScenarioType.TUTORIAL:
                    _AddManager<WinLoseManager_Tutorial>("WinLoseManager");
                    _AddManager<TutorialManagerTemp>("TutorialManager");
                    break;
                case EScenarioType.SCENARIO5:
                    _AddManager<WinLoseManager_Scenario5>("WinLoseManager");
                    break;
                case EScenarioType.SCENARIO6:
                    _AddManager<WinLoseManager_Scenario6>("WinLoseManager");
                    break;
                default:
                    _AddManager<WinLoseManager>("WinLoseManager");
                    break;
            }

            _AddManager<SequenceManager>("SequenceManager");
            if (scenario == EScenarioType.SCENARIO6)
            {
                _AddManager<ObjectiveManager>("ObjectiveManager");
                _AddManager<TravelManager>("TravelManager");
                _AddManager<InventoryManager>("InventoryManager");
                _AddManager<LogicResManager>("LogicResManager");
            }
            _AddManager<InternalSoundManager>("InternalSoundManager");
        }

        private T _AddManager<T>(string objectName) where T : MonoBehaviour
        {
            T manager = new GameObject(objectName).AddComponent<T>();
            _managers.Add(manager);
            return manager;
        }

        /// <summary>
        /// The world's inspector: its prefabs, outline material and landscape sprites, the
        /// shelter weights, and the scenario's own lists and ids.
        /// </summary>
        private void _SetWorldSettings(WorldManager world, EScenarioType scenario)
        {
            world.planetEarthPrefab = Resources.Load<Transform>(PREFAB_PLANET_EARTH);
            world.HUDVFXCanvasPrefab = Resources.Load<GameObject>(PREFAB_HUD_VFX_CANVAS);
            world.m_earthHaloPrefab = Resources.Load<GameObject>(PREFAB_EARTH_HALO);
            world.landscapeIconPrefab = Resources.Load<GameObject>(PREFAB_BLOCK_INDICATOR);
            world.moneyPackPrefab = Resources.Load<GameObject>(PREFAB_MONEY_PACK);
            world.TemperatureGetVFXPrefab = Resources.Load<GameObject>(PREFAB_TEMPERATURE_GET_VFX);
            world.outlineMat = Resources.Load<Material>(MATERIAL_OUTLINE);

            world.sprite_city = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_city");
            world.sprite_mountain = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_mountain");
            world.sprite_river = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_river");
            world.sprite_forest = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_forest");
            world.sprite_crops = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_crops");
            world.sprite_barren = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_barren");
            world.sprite_desert = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_desert");
            world.sprite_sea = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_sea");
            world.sprite_ice = Resources.Load<Sprite>(SPRITE_LANDSCAPE_FOLDER + "icon_ice");

            // Shelters go first to damaged and small cities.
            world.shelterWeightForHPRatio_Low = 3;
            world.shelterWeightForHPRatio_Mid = 2;
            world.shelterWeightForHPRatio_High = 1;
            world.shelterWeightForHPValue_Low = 3;
            world.shelterWeightForHPValue_Mid = 2;
            world.shelterWeightForHPValue_High = 1;

            // Every region is played, save in the tutorial.
            world.unlockRegions = new List<int>();
            world.TutorialDisasterBlockCandidates = new List<int>();
            switch (scenario)
            {
                case EScenarioType.TUTORIAL:
                    WorldManager_Tutorial tutorial = (WorldManager_Tutorial)world;
                    tutorial.unlockRegions.Add(1);
                    tutorial.TutorialDisasterBlockId = 1003;
                    tutorial.TutorialDisasterBlockCandidates.Add(1003);
                    tutorial.phaseChangeBubbleCityList = new List<int> { 101 };
                    tutorial.phaseChangeBubbleToken = 1;
                    break;
                case EScenarioType.SCENARIO4:
                    WorldManager_Scenario4 scenario4 = (WorldManager_Scenario4)world;
                    scenario4.carbonModifier = 1f;
                    scenario4.carbonModifier_Bad = 0.5f;
                    scenario4.awarenessModifier = 1f;
                    scenario4.awarenessModifier_Bad = 0.5f;
                    scenario4.ccsModifier = 1f;
                    scenario4.ccsModifier_Bad = 0.5f;
                    break;
            }
        }

        /// <summary>
        /// The order the managers' code needs: tables-only managers, then the world (regions,
        /// blocks, cities), Leo on the world, news, the disasters, the clock (needs UIManager),
        /// the result rules and the scenario 6 managers.
        /// </summary>
        private void _InitializeManagers()
        {
            AbilityManager.Instance.Initialize();
            DarkForceManager.Instance.Initialize();
            WorldManager.Instance.Initialize();
            CharacterManager.Instance.Initialize();
            NewsManager.Instance.Initialize();
            DisasterSequenceManager.Instance.Initialize();
            DisasterManager.Instance.Initialize();
            TimeManager.Instance.Initialize();
            WinLoseManager.Instance.Initialize();
            SequenceManager.Instance.Initialize();
            if (ObjectiveManager.Instance != null)
            {
                ObjectiveManager.Instance.Initialize();
                TravelManager.Instance.Initialize();
                InventoryManager.Instance.Initialize();
                LogicResManager.Instance.Initialize();
            }
        }

        /// <summary>
        /// A loaded game whose start region was chosen goes on where it stopped: the clock runs
        /// and the in-game UI is in its playing state.
        /// </summary>
        private void _ResumeLoadedGame(EScenarioType scenario)
        {
            if (!WorldManager.Instance.StartRegionChoosed)
            {
                return;
            }
            if (scenario == EScenarioType.SCENARIO6)
            {
                UIManager.Instance.ShowPanel(UIPanelType.Hud_Scenario6, true);
            }
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            UIManager.ShowHideUIForGameStart(true);
            WorldManager.Instance.SwitchSourceIconCanvasBlock(true);
        }
        #endregion
    }
}
