using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using DataTrack;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Difficulty popup opened by the scenario select for the chosen scenario: a difficulty
    /// button sets the difficulty and opens the disaster-power loadout, whose Play button enters
    /// the game through EnterGame; Back returns to the scenario select.
    /// </summary>
    public class Panel_DifficultySelect : UIPanelBase
    {
        public Text titleText;

        /// <summary>
        /// Click lock: set once a difficulty is picked, cleared when the loadout comes back here.
        /// </summary>
        public bool isForbitClick { get; set; }

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.PopUp_Difficulty;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        public override void OnShowPanel()
        {
            isForbitClick = false;
            // Title keys count from 01 (the tutorial); scenarios 4 and 5 have their keys the
            // other way round.
            int scenario = (int)ScenarioManager.Instance.CurrentScenarioType;
            int titleIndex = scenario == 4 ? 6 : scenario == 5 ? 5 : scenario + 1;
            titleText.text = LocalizationManager.Instance.GetText("LOC_UI_Scenario_Title_0" + titleIndex);
        }

        /// <summary>
        /// Difficulty buttons: 1 Easy, 2 Normal, 3 Hard.
        /// </summary>
        public void OnClickDifficulty(int difficulty)
        {
            if (isForbitClick)
            {
                return;
            }
            SoundManager.PlaySFX("ui_general_click");
            isForbitClick = true;
            ScenarioManager.Instance.Difficulty = (GameDifficulty)difficulty;
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
            UIGeneralManager.Instance.ShowPanel(UIPanelType.DisasterPowerSelect);
        }

        public void OnClickBack()
        {
            SoundManager.PlaySFX("ui_click_cancel");
            UIGeneralManager.Instance.ShowPanel(UIPanelType.PopUp_Scenario_Select);
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        }

        /// <summary>
        /// Starts a new game of the chosen scenario and difficulty through the start menu's fade
        /// out (called by the loadout's Play button).
        /// </summary>
        public void EnterGame()
        {
            Panel_StartMenu startMenu = UIGeneralManager.Instance.GetPanel(UIPanelType.Start_Menu) as Panel_StartMenu;
            startMenu.StartGameFadeOut();

            Dictionary<EDataTrackType, object> eventData = new Dictionary<EDataTrackType, object>();
            eventData.Add(EDataTrackType.scenarioId, ScenarioManager.Instance.CurrentScenarioType.ToString());
            eventData.Add(EDataTrackType.difficulty, ScenarioManager.Instance.Difficulty.ToString());
            DataTrackManager.Instance.SetEventLog(EDataTrackType.NewGame, eventData);
        }
    }
}
