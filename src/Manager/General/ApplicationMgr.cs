using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.ServiceSocial;
using Assets.Script.Localization;
using Assets.Script.Plugin.GameCenter;
using Assets.Script.Plugin.Utilities;
using Assets.Script.UI;
using Assets.Script.Utilities;

namespace Assets.Script.Manager.General
{
    /// <summary>
    /// The title scene's first object: keeps itself across scene loads, creates the persistent
    /// managers on its object and initialises them in order, shows the title, starts a scenario
    /// scene's GameManager, and hosts coroutines that must outlive the panels that start them.
    /// </summary>
    public class ApplicationMgr : MonoBehaviour
    {
        /// <summary>
        /// The table manifest under Resources that GameDBViewer reads.
        /// </summary>
        public const string TABLE_MANIFEST = "Data/tables.txt";
        public const string ACHIEVEMENT_TABLE = "Config/AchievementTable.csv";
        /// <summary>
        /// The pooled objects' prefabs are Resources "Pool/&lt;EPoolObjectType&gt;".
        /// </summary>
        public const string POOL_FOLDER = "Pool/";
        public const int SHADER_LOD_HIGH = 600;
        public const int SHADER_LOD_LOW = 200;

        private static ApplicationMgr _instance;

        public static ApplicationMgr Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            if (_instance)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            DontDestroyOnLoad(gameObject);

            gameObject.AddComponent<CommonManager>();
            gameObject.AddComponent<GameDBViewer>();
            gameObject.AddComponent<SceneManager>();
            gameObject.AddComponent<ScenarioManager>();
            gameObject.AddComponent<SkillMapManager>();
            gameObject.AddComponent<UIGeneralManager>();
            gameObject.AddComponent<SoundManager>();
            gameObject.AddComponent<SocialManager>();
            gameObject.AddComponent<LocalNotificationController>();
            gameObject.AddComponent<GameCenterManager>();
            SimpleObjectPool pool = gameObject.AddComponent<SimpleObjectPool>();
            pool.poolList = _PoolList();

            GameDBViewer.Instance.Initialize(TABLE_MANIFEST);
            AchievementTableConfig.Instance.Init(ACHIEVEMENT_TABLE);
            Debug.Log("tables loaded");

            LocalizationManager.Instance.LoadData();
            Debug.Log("localization loaded: " + LocalizationManager.Instance.LocalizationLanguage);
            RefreshShaderLOD();

            SkillMapManager.Instance.Initialize();
            ScenarioManager.Instance.Initialize();
            Debug.Log("profile loaded: " + ScenarioManager.Instance.CurrentRedPlanetsNum + " red planets");
            pool.Initialize();
            SceneManager.Instance.Initialize();
            SocialManager.Instance.Initialize();
            GameCenterManager.Instance.Initialize();

            UnityEngine.SceneManagement.SceneManager.sceneLoaded += _OnSceneLoaded;
            Singleton<DynamicUpdater>.Instance.CheckUpdate(() => SceneManager.Instance.LoadScene(ESceneType.TITLE_SCREEN));
        }

        /// <summary>
        /// The device's back key asks before quitting.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UIGeneralManager.Instance.ShowPanel(UIPanelType.AskQuit);
            }
        }

        /// <summary>
        /// Applies the graphics quality setting to every shader.
        /// </summary>
        public void RefreshShaderLOD()
        {
            Shader.globalMaximumLOD = GlobalSettings.Instance.IsUseHighQuality ? SHADER_LOD_HIGH : SHADER_LOD_LOW;
        }

        /// <summary>
        /// A scenario scene holds only its GameManager, which builds the rest.
        /// </summary>
        private void _OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ESceneType type = SceneManager.Instance.GetCurrentSceneType;
            if (type != ESceneType.TITLE_SCREEN && type != ESceneType.LOADING && type != ESceneType.DEFAULT)
            {
                new GameObject("GameManager").AddComponent<GameManager>();
            }
        }

        private static List<SimpleObjectPool.ObjectInfo> _PoolList()
        {
            List<SimpleObjectPool.ObjectInfo> list = new List<SimpleObjectPool.ObjectInfo>();
            foreach (EPoolObjectType type in Enum.GetValues(typeof(EPoolObjectType)))
            {
                GameObject prefab = Resources.Load<GameObject>(POOL_FOLDER + type);
                if (prefab != null)
                {
                    SimpleObjectPool.ObjectInfo info = new SimpleObjectPool.ObjectInfo();
                    info.objectType = type;
                    info.prefab = prefab;
                    list.Add(info);
                }
            }
            return list;
        }
    }
}
