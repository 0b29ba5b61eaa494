using UnityEngine;
using Assets.Script.Localization;

namespace Assets.Script.Manager.General
{
    /// <summary>
    /// The title scene's first object: keeps itself across scene loads, creates the persistent
    /// managers on its object and initialises them in order, and hosts coroutines that must
    /// outlive the panels that start them.
    /// </summary>
    public class ApplicationMgr : MonoBehaviour
    {
        /// <summary>
        /// The table manifest under Resources that GameDBViewer reads.
        /// </summary>
        public const string TABLE_MANIFEST = "Data/tables.txt";
        public const string ACHIEVEMENT_TABLE = "Config/AchievementTable.csv";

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

            gameObject.AddComponent<GameDBViewer>();
            GameDBViewer.Instance.Initialize(TABLE_MANIFEST);
            AchievementTableConfig.Instance.Init(ACHIEVEMENT_TABLE);
            Debug.Log("tables loaded");

            LocalizationManager.Instance.LoadData();
            Debug.Log("localization loaded: " + LocalizationManager.Instance.LocalizationLanguage);
        }
    }
}
