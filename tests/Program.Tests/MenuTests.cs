using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J1 and J4: the title's start menu and the profile kept across runs.
    /// </summary>
    public class MenuTests
    {
        private static Panel_StartMenu StartMenu()
        {
            return UIGeneralManager.Instance.GetPanel(UIPanelType.Start_Menu) as Panel_StartMenu;
        }

        [Fact]
        public void J1_StartShowsTheStartMenuWithVersionRedPlanetsAndLoadOffWithoutASave()
        {
            GameRun.Start(GameRun.NewDataFolder(), 120);

            Panel_StartMenu menu = StartMenu();
            Assert.True(menu.gameObject.activeInHierarchy);
            Assert.StartsWith("Version ", menu.VersionText.text);
            Assert.Equal("0", menu.RPNumber.text);
            Assert.False(menu.LoadButton.interactable);
            Assert.False(UIGeneralManager.Instance.GetPanel(UIPanelType.Loading_Page).gameObject.activeSelf);
        }

        [Fact]
        public void J4_ProfileIsSavedAndLoadedInASecondRun()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data, 120);
            ScenarioManager.Instance.CurrentRedPlanetsNum = 9;
            ScenarioManager.Instance.UnLockScenario(EScenarioType.SCENARIO2);
            SkillMapManager.Instance.OnPurchaseSkill(2);
            SkillMapManager.Instance.UnlockedSlots.Add(2);
            SkillMapManager.Instance.OnEquippedSkill(2, 2);
            SoundManager.MuteMusic();
            StartMenu().OnClickAllowNotify();

            GameRun.Start(data, 120);
            Assert.Equal(4, ScenarioManager.Instance.CurrentRedPlanetsNum);
            Assert.Equal("4", StartMenu().RPNumber.text);
            Assert.True(ScenarioManager.Instance.ScenarioPassRecord.ContainsKey(EScenarioType.SCENARIO2));
            Assert.True(SkillMapManager.Instance.IsSkillPurchased(2));
            Assert.Contains(2, SkillMapManager.Instance.UnlockedSlots);
            Assert.Equal(2, SkillMapManager.Instance.EquippedSkillDic[2]);
            Assert.True(SoundManager.Instance.mutedMusic);
            Assert.True(ScenarioManager.Instance.lastNotifyWarningResult);
        }
    }
}
