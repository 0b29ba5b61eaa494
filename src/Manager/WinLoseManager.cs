using Assets.ServiceSocial;
using Assets.Script.Localization;
using Assets.Script.Manager.General;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Decides each period whether the scenario is won or lost, then ends it: the clock stops,
    /// the result is recorded for the red-planet reward, the dark-force points of scenarios 1 to 5
    /// go to their leaderboard, the finished run's save is deleted, and a message with the result
    /// text leads back to scenario selection. The base rules: won when
    /// every region is destroyed, lost when carbon capture research is complete.
    /// </summary>
    public class WinLoseManager : MonoBehaviour
    {
        private static WinLoseManager _instance;

        public static WinLoseManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The DFP the statistics chart measures the balance against.
        /// </summary>
        public int ChartDarkForcePoints = 1000;

        public bool IsWin { get; set; }

        public bool IsLose { get; set; }

        public bool IsDebugForceWin { get; set; }

        public bool IsDebugForceLose { get; set; }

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
        }

        public void Initialize()
        {
            Reset();
        }

        public void Reset()
        {
            IsWin = false;
            IsLose = false;
            IsDebugForceWin = false;
            IsDebugForceLose = false;
        }

        /// <summary>
        /// Checks the rules once; a win is checked before a loss. Does nothing once decided.
        /// </summary>
        public void CheckGameResult()
        {
            if (IsWin || IsLose)
            {
                return;
            }
            IsWin = IsDebugForceWin || _CheckWin();
            IsLose = !IsWin && (IsDebugForceLose || _CheckLose());
            if (IsWin || IsLose)
            {
                _EndGame();
            }
        }

        public virtual int GetDFP()
        {
            return ChartDarkForcePoints;
        }

        public virtual string GetWinLoseDescription()
        {
            return LocalizationManager.Instance.GetText(IsWin ? "LOC_ResultPage_Content_Win" : "LOC_ResultPage_Content_Lose");
        }

        protected virtual bool _CheckWin()
        {
            return WorldManager.Instance.IsWorldDestroyed();
        }

        protected virtual bool _CheckLose()
        {
            WorldManager world = WorldManager.Instance;
            return world.IsCCPStart && world.BioCCSResearchPoints >= world.MaxBioCCSResearchPoints;
        }

        private void _EndGame()
        {
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
            ScenarioManager scenario = ScenarioManager.Instance;
            if (scenario.CurrentScenarioType == EScenarioType.TUTORIAL)
            {
                scenario.IsTutorialFinished = true;
            }
            scenario.OnGameEnd(IsWin);
            if (scenario.CurrentScenarioType >= EScenarioType.SCENARIO1 && scenario.CurrentScenarioType <= EScenarioType.SCENARIO5)
            {
                SocialManager.Instance.leaderboard.ReportScore((long)DarkForceManager.Instance.DarkForcePoints,
                    (ELeaderboardType)(((int)scenario.CurrentScenarioType - 1) * 3 + (int)scenario.Difficulty - 1));
            }
            SaveLoadManager.Instance.Delete(false);
            SaveLoadManager.Instance.Save(true);

            string title = LocalizationManager.Instance.GetText(IsWin ? "LOC_ResultPage_Title_Win" : "LOC_ResultPage_Title_Lose");
            UIGeneralManager.MessageBox(title, GetWinLoseDescription(), EMBButton.OK).onButtonClick = delegate (Panel_PopUpMessageBox mb, EMBButton btn)
            {
                UIGeneralManager.Instance.needShowSenario = true;
                ScenarioManager.Instance.ExitScenario();
            };
        }
    }
}
