using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Skill;
using Assets.Script.UI;
using Example;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J29, the tutorial: what a fresh profile's Start enters, played as a player does.
    /// </summary>
    public class TutorialTests
    {
        private const int PERIOD = 61;
        private const int FRAMES_TO_TITLE = 120;

        [Fact]
        public void J29_Tutorial_OnlyTheUnlockedRegionStartsAndDestroyingItEndsTheTutorialForGood()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data, FRAMES_TO_TITLE);
            GameRun.Click("Menu/Start");
            Engine.RunFrames(60);
            WorldManager world = WorldManager.Instance;
            Assert.Equal(EScenarioType.TUTORIAL, ScenarioManager.Instance.CurrentScenarioType);
            Assert.IsType<WorldManager_Tutorial>(world);
            Assert.IsType<WinLoseManager_Tutorial>(WinLoseManager.Instance);

            // Europe is locked: touching it neither selects it nor offers it as the start.
            Host.ClickEarth(3);
            Engine.RunFrames(2);
            Assert.Equal(-1, world.GetCurrentSelectRegion());
            Assert.Null(UIManager.Instance.GetPanel(UIPanelType.Start_Region));

            Host.ClickEarth(1);
            Engine.RunFrames(2);
            GameRun.Click("Panel_StartRegionButton/Confirm");
            Assert.Equal(1, world.StartRegionId);
            Assert.Equal(TimeManager.EGameState.GAME_ON, TimeManager.Instance.GetGameState());

            // Destroying the one unlocked region wins the tutorial at the next period.
            foreach (SourceNode city in world[1].sourceNodeDictionary.Values)
            {
                city.ApplyDisasterDamage(city.CityHealthPoint, EDisasterType.HOTAIR, -1, 0);
            }
            Engine.RunFrames(PERIOD);
            Assert.True(WinLoseManager.Instance.IsWin);
            Assert.True(ScenarioManager.Instance.IsTutorialFinished);
            GameRun.Click("Panel_PopUpMessageBox/OK");
            Engine.RunFrames(FRAMES_TO_TITLE);

            // The next run's Start opens scenario select instead of the tutorial.
            GameRun.Start(data, FRAMES_TO_TITLE);
            GameRun.Click("Menu/Start");
            UIPanelBase select = UIGeneralManager.Instance.GetPanel(UIPanelType.PopUp_Scenario_Select);
            Assert.True(select.gameObject.activeSelf);
        }
    }
}
