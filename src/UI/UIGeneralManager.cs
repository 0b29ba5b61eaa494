using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Script.Localization;
using Assets.Script.Manager;

namespace Assets.Script.UI
{
    /// <summary>
    /// Persistent manager of the menus and popups (start menu, scenario and difficulty select,
    /// shop, settings, loading page, message boxes). It lives on the ApplicationMgr object, and
    /// its panels are kept across scene loads.
    /// </summary>
    public class UIGeneralManager : UIManagerBase
    {
        /// <summary>
        /// Resources path of the message box prefab.
        /// </summary>
        public const string MESSAGE_BOX_PATH = PANEL_FOLDER + "PopUp_MessageBox";

        private static UIGeneralManager _instance;

        /// <summary>
        /// Set when a game is entered from the menus, so that the start menu opens the scenario
        /// select again when the player comes back.
        /// </summary>
        public bool needShowSenario;

        public static UIGeneralManager Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            _instance = this;
            CreateUICamera("GeneralUICamera");
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += _OnSceneLoaded;
        }

        /// <summary>
        /// A new scene starts with no menu open: every shown panel but the loading page that
        /// covers the load is hidden.
        /// </summary>
        private void _OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            HideAllPanels(UIPanelType.Loading_Page);
        }

        protected override void OnPanelObjectCreated(GameObject panelObj)
        {
            DontDestroyOnLoad(panelObj);
        }

        /// <summary>
        /// Opens a message box titled by its type (WARNING: "Warning").
        /// </summary>
        public static Panel_PopUpMessageBox MessageBox(EMBType type, string content, EMBButton buttons = EMBButton.DEFAULT)
        {
            return MessageBox(LocalizationManager.Instance.GetText("LOC_Message_Box_General_Warning"), content, buttons);
        }

        /// <summary>
        /// Opens a new message box in front of every panel. buttons picks the choice offered:
        /// DEFAULT is OK and CANCEL, OK is OK alone, YES_NO_INPUT is NOW and NOTNOW. A click
        /// closes the box and passes the button to its onButtonClick.
        /// </summary>
        public static Panel_PopUpMessageBox MessageBox(string title, string content, EMBButton buttons)
        {
            Panel_PopUpMessageBox box = (Panel_PopUpMessageBox)_instance.CreatePanel(Resources.Load<GameObject>(MESSAGE_BOX_PATH));
            box.OnCreate();
            _instance.BringToFront(box);
            box.SetLayout(title, content, buttons);
            return box;
        }
    }
}
