using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Manager.General;

namespace Assets.Script.UI
{
    /// <summary>
    /// Manager of the in-game panels, living in the scenario scene on the "UI" object with the
    /// "UICamera" below it; its panels go with the scene. A scenario may have its own variant of
    /// a panel: the prefab "UI/&lt;type&gt;_Tutorial" or "UI/&lt;type&gt;_Scenario&lt;n&gt;" is used
    /// when present, else "UI/&lt;type&gt;". A panel held by UIGeneralManager (the settings opened
    /// in game) is handed over to it.
    /// </summary>
    public class UIManager : UIManagerBase
    {
        private static UIManager _instance;

        public static UIManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Guard the settings panel sets while it saves and quits.
        /// </summary>
        public bool IsProcessing { get; set; }

        /// <summary>
        /// The music of the current game phase: mus_phase1 to mus_phase4.
        /// </summary>
        public string GetSoundConnection
        {
            get
            {
                int phase = WorldManager.Instance != null ? (int)WorldManager.Instance.CurrentGamePhase : 0;
                return "mus_phase" + Mathf.Max(1, phase);
            }
        }

        private void Awake()
        {
            _instance = this;
            CreateUICamera("UICamera");
        }

        /// <summary>
        /// True while a shown panel, in game or general, stops game time.
        /// </summary>
        public bool NeedStopTime()
        {
            return IsStoppingTime() || (UIGeneralManager.Instance != null && UIGeneralManager.Instance.IsStoppingTime());
        }

        /// <summary>
        /// Unlocks the next tutorial hint layout and shows the hint panel on it, as if a new hint
        /// had arrived.
        /// </summary>
        public void OnFakeShowNextHint()
        {
            WorldManager.Instance.maxTutorialLayout++;
            ShowPanel(UIPanelType.InGame_TutorialHint, true, true);
        }

        /// <summary>
        /// Switches the UI between choosing the start region and playing: when the game starts
        /// the start-region confirm button goes and the world billboard (city, Leo and reaction
        /// markers) comes.
        /// </summary>
        public static void ShowHideUIForGameStart(bool show)
        {
            if (show)
            {
                _instance.ShowPanel(UIPanelType.Start_Region, false);
            }
            _instance.ShowPanel(UIPanelType.InGame_SourceBillboard, show);
        }

        protected override UIManagerBase GetOwner(UIPanelType panelType)
        {
            if (!HasPanel(panelType) && UIGeneralManager.Instance != null && UIGeneralManager.Instance.HasPanel(panelType))
            {
                return UIGeneralManager.Instance;
            }
            return this;
        }

        protected override GameObject LoadPrefab(UIPanelType panelType)
        {
            EScenarioType scenario = ScenarioManager.Instance.CurrentScenarioType;
            string variant = scenario == EScenarioType.TUTORIAL ? "_Tutorial" : "_Scenario" + (int)scenario;
            GameObject prefab = Resources.Load<GameObject>(PANEL_FOLDER + panelType + variant);
            return prefab != null ? prefab : base.LoadPrefab(panelType);
        }
    }
}
