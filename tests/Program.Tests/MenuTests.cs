/*
 * Drives the title menus through GameRun.Click, which invokes the first shown, interactable button
 * whose path ends with the given suffix and then runs three frames. Some tests set manager state
 * directly to skip earlier steps. Others start twice on the same data folder, so the second run
 * loads the profile or save that the first one wrote. The panel helpers fetch panels from
 * UIGeneralManager. The scenario tests end on AssertLoadingPageWithTip, which checks the loading
 * page, its tip text and ScenarioManager.IsInScenario.
 */
using System;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.SaveLoad;
using Assets.Script.Skill;
using Assets.Script.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J1, J4 to J8: the title's start menu, the profile kept across runs, new game and continue,
    /// scenario select, the disaster-power loadout and the red-planet shop, clicked as a player does.
    /// </summary>
    public class MenuTests
    {
        private static Panel_StartMenu StartMenu()
        {
            // The as cast gives null if the registered panel is of another type, and the caller's
            // next member access then throws.
            return UIGeneralManager.Instance.GetPanel(UIPanelType.Start_Menu) as Panel_StartMenu;
        }

        private static Panel_ScenarioSelect ScenarioSelect()
        {
            return UIGeneralManager.Instance.GetPanel(UIPanelType.PopUp_Scenario_Select) as Panel_ScenarioSelect;
        }

        /// <summary>
        /// A scenario is being entered: the loading page covers the screen with a tip.
        /// </summary>
        private static void AssertLoadingPageWithTip()
        {
            Panel_LoadingPage page = UIGeneralManager.Instance.GetPanel(UIPanelType.Loading_Page) as Panel_LoadingPage;
            Assert.True(page.gameObject.activeSelf);
            // The tip must be non-empty and must not be the localization marker for a missing key,
            // so it has to resolve to real text.
            Assert.NotEmpty(page.tipText.text);
            Assert.NotEqual("#missingtext#", page.tipText.text);
            Assert.True(ScenarioManager.Instance.IsInScenario);
        }

        [Fact]
        public void J1_StartShowsTheStartMenuWithVersionRedPlanetsAndLoadOffWithoutASave()
        {
            // 120 frames give the title scene time to build and show the start menu before it is
            // inspected.
            GameRun.Start(GameRun.NewDataFolder(), 120);

            Panel_StartMenu menu = StartMenu();
            Assert.True(menu.gameObject.activeInHierarchy);
            Assert.StartsWith("Version ", menu.VersionText.text);
            // A fresh data folder has no profile, so the red-planet count starts at 0 and Continue
            // is disabled.
            Assert.Equal("0", menu.RPNumber.text);
            Assert.False(menu.LoadButton.interactable);
            Assert.False(UIGeneralManager.Instance.GetPanel(UIPanelType.Loading_Page).gameObject.activeSelf);
        }

        [Fact]
        public void J4_ProfileIsSavedAndLoadedInASecondRun()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data, 120);
            // All of these changes are made in the first run and then looked for in the second:
            // red planets, an unlocked scenario, a purchased skill, an unlocked slot with a skill
            // equipped, muted music and an accepted notification prompt.
            ScenarioManager.Instance.CurrentRedPlanetsNum = 9;
            ScenarioManager.Instance.UnLockScenario(EScenarioType.SCENARIO2);
            SkillMapManager.Instance.OnPurchaseSkill(2);
            // Slot 2 is added to the unlocked list by hand so that the next call has an unlocked
            // slot to equip skill 2 into. EquippedSkillDic is keyed by slot.
            SkillMapManager.Instance.UnlockedSlots.Add(2);
            SkillMapManager.Instance.OnEquippedSkill(2, 2);
            SoundManager.MuteMusic();
            StartMenu().OnClickAllowNotify();

            GameRun.Start(data, 120);
            // 9 red planets were set before the unlock, the purchase and the equip, and the second
            // run expects 4.
            Assert.Equal(4, ScenarioManager.Instance.CurrentRedPlanetsNum);
            Assert.Equal("4", StartMenu().RPNumber.text);
            Assert.True(ScenarioManager.Instance.ScenarioPassRecord.ContainsKey(EScenarioType.SCENARIO2));
            Assert.True(SkillMapManager.Instance.IsSkillPurchased(2));
            Assert.Contains(2, SkillMapManager.Instance.UnlockedSlots);
            Assert.Equal(2, SkillMapManager.Instance.EquippedSkillDic[2]);
            Assert.True(SoundManager.Instance.mutedMusic);
            Assert.True(ScenarioManager.Instance.lastNotifyWarningResult);
        }

        [Fact]
        public void J5_NewGameWarnsOverASaveThenStartsTheTutorialAndContinueLoadsTheSave()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data, 120);
            // An explicit save followed by a restart gives the title a save to find, so Continue
            // becomes interactable.
            SaveLoadManager.Instance.Save();
            GameRun.Start(data, 120);
            Assert.True(StartMenu().LoadButton.interactable);

            // With a save present, Start does not go straight into a game. It first opens a
            // message box warning about the overwrite, and only OK goes on.
            GameRun.Click("Menu/Start");
            Panel_PopUpMessageBox box = UnityEngine.Object.FindObjectOfType<Panel_PopUpMessageBox>();
            Assert.Equal("Starting a new game will overwrite your saved game. Continue?", box.contentText.text);
            GameRun.Click("Panel_PopUpMessageBox/OK");
            // A new game enters the tutorial scenario, not scenario 1.
            Assert.Equal(EScenarioType.TUTORIAL, ScenarioManager.Instance.CurrentScenarioType);
            Assert.True(ScenarioManager.Instance.IsStartNewGame);
            AssertLoadingPageWithTip();

            // A third run on the same folder still has the save, so Load continues it and
            // IsStartNewGame stays false.
            GameRun.Start(data, 120);
            GameRun.Click("Menu/Load");
            Assert.False(ScenarioManager.Instance.IsStartNewGame);
            AssertLoadingPageWithTip();
        }

        [Fact]
        public void J6_ScenarioSelectRewardsClearsUnlocksWithRedPlanetsAndEntersWithADifficulty()
        {
            GameRun.Start(GameRun.NewDataFolder(), 120);
            ScenarioManager scenarios = ScenarioManager.Instance;
            // The tutorial is marked finished and a win on scenario 1 easy is recorded with 1 red
            // planet in hand, so that the select panel has a first clear to reward.
            scenarios.IsTutorialFinished = true;
            scenarios.CurrentRedPlanetsNum = 1;
            scenarios.CurrentScenarioType = EScenarioType.SCENARIO1;
            scenarios.Difficulty = GameDifficulty.EASY;
            scenarios.OnGameEnd(true);

            // The first clear of scenario 1 on easy earns 2 red planets when the select opens.
            GameRun.Click("Menu/Start");
            // 90 frames let the scenario select open and pay out the reward before its text is
            // read.
            Engine.RunFrames(90);
            Panel_ScenarioSelect select = ScenarioSelect();
            // 1 red planet held plus the 2 earned.
            Assert.Equal("3", select.RPNumber.text);
            Assert.Contains(GameDifficulty.EASY, scenarios.GetPassDifficulty(EScenarioType.SCENARIO1));
            // scenarioButtonList is indexed by scenario number. Scenario 2 is still locked, and
            // scenario 3 shows its coming-soon mark.
            Assert.False(select.scenarioButtonList[2].interactable);
            Assert.True(select.scenarioButtonList[3].transform.Find("ComeSoon").gameObject.activeSelf);
            // The need count is white for scenario 2, which the 3 red planets pay for exactly, and
            // another colour for scenario 4.
            Assert.Equal(Color.white, NeedCount(select, 2).color);
            Assert.NotEqual(Color.white, NeedCount(select, 4).color);

            // The unlock button opens a popup, and the popup's button spends the red planets. The
            // 110 frames that follow let the unlock finish before the check: 3 − 3 = 0.
            GameRun.Click("Scenario_2/LockSample/Btn_UnlockNow");
            GameRun.Click("UnLockPopup/PopupUnLockBtn");
            Engine.RunFrames(110);
            Assert.Equal(0, scenarios.CurrentRedPlanetsNum);
            Assert.True(select.scenarioButtonList[2].interactable);

            GameRun.Click("Scenarios/Scenario_2");
            Panel_DifficultySelect difficulty = UIGeneralManager.Instance.GetPanel(UIPanelType.PopUp_Difficulty) as Panel_DifficultySelect;
            Assert.Equal("Scenario 2: Carbon Cuts", difficulty.titleText.text);
            // Difficulty_2 is normal, as the assertion below shows. Difficulty_1 is easy.
            GameRun.Click("Difficulty_2");
            GameRun.Click("PlayButton");
            Assert.Equal(EScenarioType.SCENARIO2, scenarios.CurrentScenarioType);
            Assert.Equal(GameDifficulty.NORMAL, scenarios.Difficulty);
            AssertLoadingPageWithTip();
        }

        [Fact]
        public void J7_LoadoutUnlocksASlotAndTheSkillMapBuysEquipsAndUnequipsASkillThatCountsInPlay()
        {
            GameRun.Start(GameRun.NewDataFolder(), 120);
            ScenarioManager.Instance.IsTutorialFinished = true;
            // 20 red planets cover both the slot and the skill bought below.
            ScenarioManager.Instance.CurrentRedPlanetsNum = 20;
            GameRun.Click("Menu/Start");
            GameRun.Click("Scenarios/Scenario_1");
            GameRun.Click("Difficulty_1");

            // Slot 1 is free; slot 2 costs 5 red planets until scenario 1 is cleared on normal.
            GameRun.Click("Slots/Slot_2/lock");
            GameRun.Click("UnLockPopup/ConfirmButton");
            Assert.Contains(2, SkillMapManager.Instance.UnlockedSlots);
            // 20 − 5 = 15.
            Assert.Equal(15, ScenarioManager.Instance.CurrentRedPlanetsNum);

            // The empty slot's add button opens the detail of skill 1. Buying it costs 3: 15 − 3 =
            // 12.
            GameRun.Click("Slots/Slot_1/add");
            GameRun.Click("Detail/Buy");
            Assert.Equal(12, ScenarioManager.Instance.CurrentRedPlanetsNum);
            GameRun.Click("Detail/Equip");
            Assert.Equal(1, SkillMapManager.Instance.EquippedSkillDic[1]);
            // Clicking the slot icon reopens the detail of the equipped skill. It is unequipped
            // and then equipped again, so entering the game sees it in slot 1.
            GameRun.Click("Slots/Slot_1/icon");
            GameRun.Click("Detail/Unequip");
            Assert.False(SkillMapManager.Instance.EquippedSkillDic.ContainsKey(1));
            GameRun.Click("Detail/Equip");

            // Entering the game applies the equipped skill: +10% damage to every disaster.
            GameRun.Click("PlayButton");
            // The skill's effect reads back as 0.1, compared to four decimals.
            Assert.Equal(0.1f, SkillMapManager.Instance.GetEquipAffection(EDisasterType.HURRICANE, EAffection.DAMAGE), 4);
        }

        [Fact]
        public void J8_ShopListsProductsWithPricesAndAPurchaseComesBackUnpaid()
        {
            StoreStandIn.Prices["redplanet_pack_10"] = "$0.99";
            GameRun.Start(GameRun.NewDataFolder(), 120);
            GameRun.Click("RedPlanet/PopupShopBtn");

            Panel_RedPlanet_Shop shop = UIGeneralManager.Instance.GetPanel(UIPanelType.RedPlanetShop) as Panel_RedPlanet_Shop;
            // Three products are listed, and the first is the 10-pack.
            Assert.Equal(3, shop.Grid.transform.childCount);
            Transform pack10 = shop.Grid.transform.GetChild(0);
            Assert.Equal("10 red planets", pack10.Find("Text_description").GetComponent<Text>().text);
            Assert.Equal("$0.99", pack10.Find("Text_price").GetComponent<Text>().text);

            // The purchase comes back unpaid: no red planets are added, and the click blocker is
            // hidden again so the shop stays usable.
            GameRun.Click("Grid/ItemSample(Clone)");
            Assert.Equal(0, ScenarioManager.Instance.CurrentRedPlanetsNum);
            Assert.False(shop.ClickAvoid.activeSelf);
            GameRun.Click("Panel_RedPlanet_Shop/Back");
            Assert.True(StartMenu().gameObject.activeSelf);
        }

        [Fact]
        public void AnUnaffordableScenarioUnlockOffersTheShopAndSpendsNothing()
        {
            GameRun.Start(GameRun.NewDataFolder(), 120);
            ScenarioManager.Instance.IsTutorialFinished = true;
            // 4 red planets are not enough for scenario 4. The popup offers the shop instead of
            // the consume button, and nothing is spent or unlocked.
            ScenarioManager.Instance.CurrentRedPlanetsNum = 4;
            GameRun.Click("Menu/Start");

            GameRun.Click("Scenario_4/LockSample/Btn_UnlockNow");
            Panel_ScenarioSelect select = ScenarioSelect();
            Assert.True(select.UnLockPopupShopBtn.gameObject.activeSelf);
            Assert.False(select.UnLockPopupConsumeBtn.gameObject.activeSelf);
            Assert.Equal(4, ScenarioManager.Instance.CurrentRedPlanetsNum);
            Assert.False(ScenarioManager.Instance.ScenarioPassRecord.ContainsKey(EScenarioType.SCENARIO4));

            // After Cancel, with the consume button hidden, another unlock offers the shop again.
            GameRun.Click("UnLockPopup/PopupCancelBtn");
            // This also shows that the popup's buttons are set up again for each unlock request,
            // not left as Cancel left them.
            GameRun.Click("Scenario_5/LockSample/Btn_UnlockNow");
            Assert.True(select.UnLockPopupShopBtn.gameObject.activeSelf);
        }

        [Fact]
        public void ASkillCanBeBoughtOnlyAfterTheSkillItRequires()
        {
            GameRun.Start(GameRun.NewDataFolder(), 120);
            ScenarioManager.Instance.CurrentRedPlanetsNum = 20;

            // With 20 red planets in hand, skill 2 still cannot be bought until skill 1 is owned,
            // so the gate comes from the prerequisite, not the price.
            Assert.False(SkillMapManager.Instance.IsSkillPurchasible(2));
            SkillMapManager.Instance.OnPurchaseSkill(1);
            Assert.True(SkillMapManager.Instance.IsSkillPurchasible(2));
        }

        [Fact]
        public void ADeclinedNotificationPromptComesBackAfterSevenDays()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data, 120);
            // Declining the notification prompt is saved and hides the prompt in the next run.
            GameRun.Click("NotifyWarning/NagetiveNotify");

            GameRun.Start(data, 120);
            Assert.False(StartMenu().notifyWarningPanel.activeSelf);
            // The last warning time is moved back seven days and saved again with Save(true), so
            // the third run finds the prompt due.
            ScenarioManager.Instance.lastNotifyWarningTime = DateTime.Now.AddDays(-7);
            SaveLoadManager.Instance.Save(true);

            GameRun.Start(data, 120);
            Assert.True(StartMenu().notifyWarningPanel.activeSelf);
        }

        private static Text NeedCount(Panel_ScenarioSelect select, int scenario)
        {
            // The cost label under a locked scenario's star icon, found by its path under the
            // scenario button.
            return select.scenarioButtonList[scenario].transform.Find("LockSample/ico_star/need_count").GetComponent<Text>();
        }
    }
}
