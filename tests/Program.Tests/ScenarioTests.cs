using System;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Models;
using Assets.Script.SaveLoad;
using Assets.Script.Skill;
using Assets.Script.UI;
using DataTrack;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J14 to J28: scenario 1 played from the start menu as a player does, on the HUD and the
    /// globe. A period (a month) lasts 61 frames at normal speed and 30 when fast.
    /// </summary>
    public class ScenarioTests
    {
        private const int PERIOD = 61;
        private const int FAST_PERIOD = 30;
        private const int COAL = 1101;
        private const int SHIPPING = 1201;
        private const int FRAMES_TO_TITLE = 120;

        private static Panel_InGameHUD Hud()
        {
            return UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
        }

        private static string ShownText(UIPanelBase panel, string path)
        {
            return panel.transform.Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void J14_EnteringBuildsTheWorldFromTheTablesAndShowsTheHud()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());

            WorldManager world = WorldManager.Instance;
            Assert.Equal(6, world.GetRegionDictionary().Count);
            Assert.Equal(33, world.GetTotalCityCount());
            Assert.Equal(51, world.GetBlockDictionary().Count);
            // Six shipping lanes, each a trade line with a harbour at both ends.
            Assert.Equal(6, world.GetRegionLinkLineDic().Count);
            Assert.Equal(12, world.harborDatas.Count);
            Assert.Equal(new[] { 101, 102, 103, 104, 105 }, world[1].sourceNodeDictionary.Keys);
            GlobalTableStatic global = world.GlobalTable;
            Assert.Equal(global.InitialTempature + global.InitialPlusTemperature, world.WorldTemperature, 3);

            Panel_InGameHUD hud = Hud();
            Assert.True(hud.gameObject.activeInHierarchy);
            Assert.Equal("30", hud.dfpText.text);
            Assert.Equal("14.8°C", hud.temperatureText.text);
            Assert.Equal(world.WorldPopulation.ToString(), hud.populationText.text);
            Assert.False(UIGeneralManager.Instance.GetPanel(UIPanelType.Loading_Page).gameObject.activeSelf);
            Assert.False(world.StartRegionChoosed);
        }

        [Fact]
        public void J15_TouchingARegionAndConfirmingItStartsTheClock()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            TimeManager time = TimeManager.Instance;
            DateTime begin = time.GameTime;
            Engine.RunFrames(2 * PERIOD);
            Assert.Equal(begin, time.GameTime);

            Host.ClickEarth(1);
            Engine.RunFrames(2);
            Panel_InGameHUD hud = Hud();
            Assert.True(hud.startRegionObj.gameObject.activeSelf);
            Assert.Equal("New York", hud.startRegionCityText.text);
            GameRun.Click("Panel_StartRegionButton/Confirm");
            Assert.True(WorldManager.Instance.StartRegionChoosed);
            Assert.Equal(1, WorldManager.Instance.StartRegionId);
            Assert.Equal(TimeManager.EGameState.GAME_ON, time.GetGameState());

            Engine.RunFrames(PERIOD);
            Assert.Equal(begin.AddMonths(1), time.GameTime);
        }

        [Fact]
        public void J16_PauseHoldsTheDatePlayTakesTwoSecondsAMonthAndFastOne()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            TimeManager time = TimeManager.Instance;

            GameRun.Click("TimeButtons/TimePause");
            int turns = time.PassTurns;
            Engine.RunFrames(2 * PERIOD);
            Assert.Equal(turns, time.PassTurns);
            Assert.True(Hud().speedMarks[0].activeSelf);

            // A click runs 3 frames.
            GameRun.Click("TimeButtons/TimePlay");
            Engine.RunFrames(2 * PERIOD - 3);
            Assert.Equal(2f, time.GetTimeUpdateInterval());
            Assert.Equal(turns + 2, time.PassTurns);

            GameRun.Click("TimeButtons/TimeFast");
            Engine.RunFrames(4 * FAST_PERIOD - 3);
            Assert.Equal(1f, time.GetTimeUpdateInterval());
            Assert.Equal(turns + 6, time.PassTurns);
            Assert.True(Hud().speedMarks[2].activeSelf);
        }

        [Fact]
        public void J17_EachPeriodAddsAMonthAwarenessAndTheCarbonAboveWhatTheWarmingHolds()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            TimeManager time = TimeManager.Instance;
            WorldManager world = WorldManager.Instance;
            DateTime begin = time.GameTime;
            AbilityManager.Instance.GenerateAbility(COAL, true);
            Engine.RunFrames(2 * PERIOD);

            // One more period: the carbon emitted beyond what the warming holds (phase 1) is
            // stored and turns into temperature.
            GlobalTableStatic global = world.GlobalTable;
            float carbon = world.PollutionAmount;
            float temperature = world.WorldTemperature;
            float stored = carbon - (temperature - global.InitialTempature) * global.P1TemperatureMaintainValue;
            Engine.RunFrames(PERIOD);

            Assert.Equal(3, time.PassTurns);
            Assert.Equal(begin.AddMonths(3), time.GameTime);
            Assert.True(carbon > 0f);
            Assert.Equal(stored, world.GetStoredCarbonThisTurn, 2);
            Assert.Equal(temperature + stored * (global.MaxTempature - global.InitialTempature) / global.MaxCarbonAmount, world.WorldTemperature, 4);
            // The coal plants make North America aware by 0.2 a period.
            Assert.Equal(0.6f, world[1].GetRegionResearchAwarenessPoints(), 4);
            Assert.Equal(0f, world[2].GetRegionResearchAwarenessPoints());
        }

        [Fact]
        public void J18_PollutingWarmsTheWorldIntoPhaseTwoWithItsNewsAndHalo()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            AbilityManager.Instance.GenerateAbility(COAL, true);
            GameRun.Click("TimeButtons/TimeFast");
            for (int i = 0; i < 20 && world.CurrentGamePhase == GamePhase.Phase1; i++)
            {
                Engine.RunFrames(FAST_PERIOD);
            }
            Assert.Equal(GamePhase.Phase2, world.CurrentGamePhase);
            Assert.True(world.WorldTemperature >= world.GlobalTable.Phase1Temperature);
            Assert.True(GameObject.Find("EarthHalo(Clone)").GetComponent<Animator>().GetBool("t_12"));

            // The next period tells the world.
            Engine.RunFrames(FAST_PERIOD);
            TopNews news = world.topNewsList.Find(n => n.GetLocType() == ELocType.PHASE_CHANGE);
            Assert.Equal("15.5", news.GetLocName()[0]);
            DataTrackEvent last = DataTrackManager.Instance.Events.FindLast(e => e.Type == (EDataTrackType)1901);
            Assert.Equal("Phase2", last.Values["ScenarioEvent"]);
        }

        [Fact]
        public void J19_TouchingARegionCollectsItsCoinsAndSelectsIt()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            AbilityManager.Instance.GenerateAbility(COAL, true);
            float dfp = DarkForceManager.Instance.DarkForcePoints;

            // Two periods of 4 profit make a coin of 5 wait in North America.
            Engine.RunFrames(2 * PERIOD);
            Assert.True(world[1].CanCollectCoin());
            Host.ClickEarth(1);
            Engine.RunFrames(2);
            Assert.False(world[1].CanCollectCoin());
            Assert.Equal(dfp + world.OneCoinValue, DarkForceManager.Instance.DarkForcePoints);

            Host.ClickEarth(3);
            Engine.RunFrames(2);
            Assert.Equal(3, world.GetCurrentSelectRegion());
            Panel_InGameHUD hud = Hud();
            Assert.Equal("Europe", hud.regionNameText.text);
            Assert.Equal("0%", hud.regionAwarenessText.text);
            // Once any polluting ability is learnt, every city emits.
            Assert.Equal(Mathf.RoundToInt(world[3].GetRegionPollutionPoints()).ToString(), hud.regionCarbonText.text);
            Assert.NotEqual("0", hud.regionCarbonText.text);
        }

        [Fact]
        public void J20_TheAbilityMapLearnsWithDarkForcePointsAndALaneLightsItsTradeLine()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            AbilityManager abilities = AbilityManager.Instance;
            DarkForceManager darkForce = DarkForceManager.Instance;

            GameRun.Click("RightContainer/AbilityButton");
            Panel_AbilityMap map = UIManager.Instance.GetPanel(UIPanelType.InGame_Ability) as Panel_AbilityMap;
            GameRun.Click("MainPanel/AbilityIcon_" + COAL);
            Assert.Equal("Coal power plants", map.TitleText.text);
            GameRun.Click("RightContainer/ActiveButton");
            Assert.Contains(COAL, abilities.LearntAbilities);
            Assert.Equal(10f, darkForce.DarkForcePoints);
            Assert.Equal("10", map.DFPText.text);

            // The shipping lane (after coal) costs 25: out of reach with 10.
            GameRun.Click("MainPanel/AbilityIcon_" + SHIPPING);
            Assert.False(map.ActiveButton.interactable);
            // Coins bring 15 more; selecting the lane again offers it.
            darkForce.IncreaseDFP(15);
            GameRun.Click("MainPanel/AbilityIcon_" + SHIPPING);
            GameRun.Click("RightContainer/ActiveButton");
            Assert.Equal(0f, darkForce.DarkForcePoints);
            GameRun.Click("RightContainer/Close");

            // The next period lights the lane's trade line; unlearning it turns the line off and
            // gives nothing back.
            RegionLinkLine lane = null;
            foreach (GameObject line in WorldManager.Instance.GetRegionLinkLineDic().Values)
            {
                if (line.GetComponent<RegionLinkLine>().AbilityIds.Contains(SHIPPING))
                {
                    lane = line.GetComponent<RegionLinkLine>();
                }
            }
            Engine.RunFrames(PERIOD);
            Assert.True(lane.IsTurnedOn);
            Assert.True(lane.gameObject.activeSelf);
            abilities.DegenerateAbility(SHIPPING);
            Assert.DoesNotContain(SHIPPING, abilities.LearntAbilities);
            Engine.RunFrames(PERIOD);
            Assert.False(lane.IsTurnedOn);
            Assert.Equal(0f, darkForce.DarkForcePoints);
        }

        [Fact]
        public void J21_ACastFromTheDisasterButtonStrikesTheBlockAndItsChainSpreads()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            DisasterManager disasters = DisasterManager.Instance;

            // The news shows the disaster button; CO2 bubbles fill its tokens.
            DisasterPointManager tokens = disasters.disasterPointManager;
            GameRun.ChooseChargedDisaster();
            Assert.Equal(TimeManager.EGameState.GAME_PAUSE, TimeManager.Instance.GetGameState());

            Host.ClickEarth(2);
            Engine.RunFrames(2);
            Assert.Equal(0, tokens.DisasterPoints);
            Assert.Equal(TimeManager.EGameState.GAME_ON, TimeManager.Instance.GetGameState());
            Assert.Contains(disasters.activeDisasterList, d => d is DisasterHotCyclone);

            Engine.RunFrames(3 * PERIOD);
            Assert.True(world[2].RegionHealthPoint < world[2].RegionInitialHealthPoint);
            Assert.Equal(world[1].RegionInitialHealthPoint, world[1].RegionHealthPoint);
            Assert.Contains(disasters.activeDisasterList, d => d is DisasterPestilence);
        }

        [Fact]
        public void ReleaseFromTheStartingCameraCastsOnTheBlockAtTheScreenCentre()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            GameRun.ChooseChargedDisaster();

            // The screen centre faces North America's middle block, where Los Angeles stands.
            GameRun.Click("Casting/Release");
            Assert.Equal(TimeManager.EGameState.GAME_ON, TimeManager.Instance.GetGameState());
            Assert.Contains(DisasterManager.Instance.activeDisasterList, d => d.affectBlock != null && d.affectBlock.blockId == 1005);
        }

        [Fact]
        public void J26_TheInfoScreenPausesAndShowsRegionAndWorldFigures()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            Engine.RunFrames(2 * PERIOD);

            GameRun.Click("RightContainer/Info");
            Panel_Info info = UIManager.Instance.GetPanel(UIPanelType.InGame_Info) as Panel_Info;
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal(TimeManager.EGameState.GAME_PAUSE, TimeManager.Instance.GetGameState());
            Assert.Equal("5", ShownText(info, "Pages/Content/Page3/CityCount"));
            Assert.Equal("New York", ShownText(info, "Pages/Content/Page3/Cities/CityCard_0/CityName"));
            Assert.Equal("100%", ShownText(info, "Pages/Content/Page2/Items/Population/Value"));

            GameRun.Click("Tabs/Tab_0");
            Assert.True(info.isWorld);
            Assert.Equal("33", ShownText(info, "Pages/Content/Page3/CityCount"));
            // The chart history: the start and one sample a period.
            Assert.Equal(3, WorldManager.Instance.WorldDataDic.Count);

            // A slow drag past the next page's slot, held still before release, turns one page on.
            GameObject pages = info.contentTran.parent.gameObject;
            PointerEventData drag = new PointerEventData(EventSystem.current) { delta = new Vector2(-70f, 0f) };
            ExecuteEvents.Execute(pages, drag, ExecuteEvents.beginDragHandler);
            for (int i = 0; i < 20; i++)
            {
                ExecuteEvents.Execute(pages, drag, ExecuteEvents.dragHandler);
                Engine.RunFrames(1);
            }
            Engine.RunFrames(3);
            ExecuteEvents.Execute(pages, drag, ExecuteEvents.endDragHandler);
            Engine.RunFrames(30);
            Assert.Equal(1, info.m_nCurrentPageNum);
            Assert.Equal(-1280f, info.contentTran.anchoredPosition.x);

            GameRun.Click("Panel_Info/Close");
            Assert.Equal(TimeManager.EGameState.GAME_ON, TimeManager.Instance.GetGameState());
        }

        [Fact]
        public void ARegionsNameTurnsRedInTheWorldListOnceAllItsCitiesFall()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            foreach (SourceNode city in WorldManager.Instance[3].sourceNodeDictionary.Values)
            {
                city.ApplyDisasterDamage(city.CityHealthPoint, EDisasterType.HOTAIR, -1, 0);
            }

            GameRun.Click("RightContainer/Info");
            GameRun.Click("Tabs/Tab_0");
            Panel_Info info = UIManager.Instance.GetPanel(UIPanelType.InGame_Info) as Panel_Info;
            Assert.Equal(Color.red, info.transform.Find("Pages/Content/Page3/Regions/Region_3/CityName").GetComponent<Text>().color);
            Assert.Equal(Color.white, info.transform.Find("Pages/Content/Page3/Regions/Region_1/CityName").GetComponent<Text>().color);
        }

        [Fact]
        public void J27_DestroyingEveryCityWinsAndScenarioSelectGivesTheRedPlanets()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            foreach (Region region in WorldManager.Instance.GetRegionDictionary().Values)
            {
                foreach (SourceNode city in region.sourceNodeDictionary.Values)
                {
                    city.ApplyDisasterDamage(city.CityHealthPoint, EDisasterType.HOTAIR, -1, 0);
                }
            }
            Engine.RunFrames(PERIOD);
            Assert.True(WinLoseManager.Instance.IsWin);
            Assert.Equal(TimeManager.EGameState.GAME_END, TimeManager.Instance.GetGameState());

            // The result's OK leads back to scenario select, where the first easy clear pays 2.
            GameRun.Click("Panel_PopUpMessageBox/OK");
            Engine.RunFrames(FRAMES_TO_TITLE);
            Panel_ScenarioSelect select = UIGeneralManager.Instance.GetPanel(UIPanelType.PopUp_Scenario_Select) as Panel_ScenarioSelect;
            Assert.True(select.gameObject.activeSelf);
            Assert.Equal("2", select.RPNumber.text);
            Assert.Contains(GameDifficulty.EASY, ScenarioManager.Instance.GetPassDifficulty(EScenarioType.SCENARIO1));
            // The finished run's save is gone.
            Assert.False(SaveLoadManager.Instance.IsSaveExist());
        }

        [Fact]
        public void J28_SaveAndQuitThenContinueResumesTheDateAndTheInvestments()
        {
            string data = GameRun.NewDataFolder();
            GameRun.EnterScenario(data);
            GameRun.StartIn(1);
            AbilityManager.Instance.GenerateAbility(COAL, true);
            Engine.RunFrames(2 * PERIOD);
            // A cast disaster runs, and two tokens wait for the next.
            GameRun.ChooseChargedDisaster();
            Host.ClickEarth(2);
            Engine.RunFrames(2);
            WorldManager.Instance.ManuallyCreateBubble(101, 2);
            Engine.RunFrames(1);
            DisasterBase cyclone = DisasterManager.Instance.activeDisasterList.Find(d => d is DisasterHotCyclone);
            int cycloneId = cyclone.UniqueId;
            int cycloneLife = cyclone.lifeTime;
            DateTime date = TimeManager.Instance.GameTime;
            float temperature = WorldManager.Instance.WorldTemperature;

            GameRun.Click("RightContainer/Setting");
            GameRun.Click("Ingame/SaveAndQuiteGame");
            Engine.RunFrames(FRAMES_TO_TITLE);
            Panel_StartMenu menu = UIGeneralManager.Instance.GetPanel(UIPanelType.Start_Menu) as Panel_StartMenu;
            Assert.True(menu.gameObject.activeSelf);
            Assert.True(menu.LoadButton.interactable);

            GameRun.Start(data, 120);
            GameRun.Click("Menu/Load");
            Engine.RunFrames(60);
            Assert.Equal(EScenarioType.SCENARIO1, ScenarioManager.Instance.CurrentScenarioType);
            Assert.Equal(date, TimeManager.Instance.GameTime);
            Assert.Equal(temperature, WorldManager.Instance.WorldTemperature);
            Assert.Contains(COAL, AbilityManager.Instance.LearntAbilities);
            Assert.Equal(10f, DarkForceManager.Instance.DarkForcePoints);
            Assert.Equal(TimeManager.EGameState.GAME_ON, TimeManager.Instance.GetGameState());
            Assert.Equal(2, DisasterManager.Instance.disasterPointManager.DisasterPoints);
            Assert.Equal(cycloneLife, DisasterManager.Instance.activeDisasterList.Find(d => d.UniqueId == cycloneId).lifeTime);
            Engine.RunFrames(PERIOD);
            Assert.Equal(date.AddMonths(1), TimeManager.Instance.GameTime);

            // Coal goes on paying its 40 in all.
            Engine.RunFrames(10 * PERIOD);
            Host.ClickEarth(1);
            Engine.RunFrames(150);
            Assert.Equal(50f, DarkForceManager.Instance.DarkForcePoints);

            // Scenario 2: a passed COP's cut of the world's carbon growth outlasts the save.
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO2);
            GameRun.StartIn(1);
            NewsManager.Instance.PanelNewsList.Add(new NewsPopup { ID = 1, affectWorldType = "701", priorityType = SequencePriorityType.MUST_SHOW, lastTime = 10 });
            GameRun.Click("TimeButtons/TimeFast");
            Engine.RunFrames(14 * FAST_PERIOD);
            Assert.Equal(0.1f, WorldManager.Instance.currentWorldReaction.carbonReducePercentDic[0]);
            GameRun.Click("RightContainer/Setting");
            GameRun.Click("Ingame/SaveAndQuiteGame");
            Engine.RunFrames(FRAMES_TO_TITLE);
            GameRun.Click("Menu/Load");
            Engine.RunFrames(60);
            Assert.Equal(0.1f, WorldManager.Instance.currentWorldReaction.carbonReducePercentDic[0]);
        }

        [Fact]
        public void LeavingTakesTheSpreadMarkersAlongAndContinueKeepsTheCastCooldown()
        {
            string data = GameRun.NewDataFolder();
            GameRun.EnterScenario(data);
            GameRun.StartIn(1);
            GameRun.ChooseChargedDisaster();
            Host.ClickEarth(2);
            for (int i = 0; i < 3 * PERIOD && UnityEngine.Object.FindObjectsOfType<VFXDisasterSpread>().Length == 0; i++)
            {
                Engine.RunFrames(1);
            }
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<VFXDisasterSpread>());

            GameRun.Click("RightContainer/Setting");
            GameRun.Click("Ingame/SaveAndQuiteGame");
            Engine.RunFrames(FRAMES_TO_TITLE);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<VFXDisasterSpread>());

            // The button stays off after Continue until the cast's cooldown ends.
            GameRun.Click("Menu/Load");
            Engine.RunFrames(60);
            Assert.False(GameObject.Find("DisasterCreator/Disaster").GetComponent<Button>().interactable);
        }
    }
}
