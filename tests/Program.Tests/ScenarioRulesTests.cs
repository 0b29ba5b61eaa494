using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Skill;
using Assets.Script.UI;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J22 to J25, J29, J30: Leo and his followers, world reactions, news, the billboard, the
    /// rules that differ by scenario and the small overlays. What the game's visual-scripting
    /// graphs do (Leo's moves, queued news) is done here through the same WorldManager PM_*,
    /// CharacterManager and NewsManager members the graphs call.
    /// </summary>
    public class ScenarioRulesTests
    {
        private const int PERIOD = 61;
        private const int FAST_PERIOD = 30;
        private const int COAL = 1101;

        [Fact]
        public void J22_LeoAppearsCleansCarbonRaisesAwarenessAndBuildsALab()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            CharacterManager characters = CharacterManager.Instance;
            GlobalTableStatic global = world.GlobalTable;
            AbilityManager.Instance.GenerateAbility(COAL, true);

            // Leo's graph: phase 1, cleaning carbon, in New York.
            world.PM_LeoCurrentPhase = 1;
            world.PM_LeoActionMode = 1;
            world.SetLeoAppearRegion(world.GetSourceNode(101));
            CharacterLeo leo = characters.Leo;
            Assert.Equal(2, world.PM_IsLeoActive());
            Assert.Equal(101, world.PM_GetLeoCurrentCityId());
            Assert.True(leo.gameObject.activeSelf);
            Assert.Equal(ELocType.LEO_CLEANING_CARBON, world.topNewsList[0].GetLocType());
            Engine.RunFrames(PERIOD);
            Assert.Equal(global.LeoDecreaseCarbonP1, world.GetSourceNode(101).LeoDecreasePollutionNumber);

            // He travels to region 2 and raises its awareness.
            world.PM_LeoActionMode = 2;
            characters.SelectLeoGoto(201);
            Assert.True(leo.IsTraveling);
            Engine.RunFrames(PERIOD);
            Assert.False(leo.IsTraveling);
            Assert.Equal(201, leo.StaySourceId);
            float awareness = world[2].GetRegionResearchAwarenessPoints();
            Engine.RunFrames(PERIOD);
            Assert.Equal(awareness + global.LeoIncreaseResearchAwarenessP1, world[2].GetRegionResearchAwarenessPoints(), 4);

            // Then he builds a lab, which feeds carbon-capture research.
            world.PM_LeoActionMode = 3;
            world.PM_AddCityInLabList(202);
            world.PM_SetCCSIncreaseFromLabs(2f);
            characters.SelectLeoGoto(202);
            Assert.Equal(1, characters.LabBuildTime);
            Assert.Contains(CityEventType.LAB, world.GetSourceNode(202).CityEventTypeList);
            Engine.RunFrames(PERIOD);
            Assert.Equal(2f, world[2].ccsFromLab);
            Panel_SourceBillboard billboard = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            Assert.True(billboard.GetSourceIcon(202).labImage.gameObject.activeSelf);
            Assert.Equal(0, leo.MovingTimeLeft);
            // With no moves left, a goto changes nothing: no lab for a city he never reached.
            characters.SelectLeoGoto(203);
            Assert.Equal(1, characters.LabBuildTime);
            // Leo leaves; his news list entry, clicked before it goes, has no city to look at.
            characters.HideLeo();
            GameRun.Click("NewsList/NewsListItem(Clone)");

            // Scenario 4: Leo's graph recruits a carbon follower in New York; the player bribes it
            // from its billboard icon.
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO4);
            GameRun.StartIn(1);
            WorldManager_Scenario4 world4 = (WorldManager_Scenario4)WorldManager.Instance;
            world4.PM_RecruitFollower(101, 1);
            Assert.Contains(101, world4.PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER].Keys);
            Assert.Equal(ELocType.RECRUIT_FOLLOWER, world4.topNewsList[0].GetLocType());
            DarkForceManager.Instance.IncreaseDFP(100);
            float dfp = DarkForceManager.Instance.DarkForcePoints;
            Engine.RunFrames(2);
            GameRun.Click("City_101_Follower_Icon/IconContainer");
            LeoFollowerIcon follower = GameObject.Find("City_101_Follower_Icon").GetComponent<LeoFollowerIcon>();
            Assert.Equal("Cost:" + world4.GlobalTable.CarbonFollowerPrice, follower.CostText.text);
            GameRun.Click("City_101_Follower_Icon/PanelContainer/Content/Bride");
            Assert.Equal(dfp - world4.GlobalTable.CarbonFollowerPrice, DarkForceManager.Instance.DarkForcePoints);
            Assert.Contains(101, world4.PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED].Keys);
            Assert.Equal(1, world4.BribeTimes);
        }

        [Fact]
        public void J23_AGovernmentActionOfAnAwareRegionPassesAndCutsCoalProfit()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            world[1]._IncreaseResearchAwareness(45f);

            // A queued news item that starts government action 201 (North America, coal).
            NewsManager.Instance.PanelNewsList.Add(new NewsPopup { ID = 1, affectWorldType = "201", priorityType = SequencePriorityType.MUST_SHOW, lastTime = 10 });
            Engine.RunFrames(PERIOD);
            WorldReactionData action = world.activeReactionList.Find(r => r.Id == 201);
            Assert.Equal(WorldReactionType.GOVERNMENT_ACTION, action.type);
            Assert.Equal(10, action.countdownTurn);

            // Ten periods later the region is still aware enough: it passes, cuts coal's profit
            // by a fifth and takes 20 dark-force points.
            float dfp = DarkForceManager.Instance.DarkForcePoints;
            GameRun.Click("TimeButtons/TimeFast");
            for (int i = 0; i < 12 && world.activeReactionList.Contains(action); i++)
            {
                Engine.RunFrames(FAST_PERIOD);
            }
            Assert.Equal(WorldReactionData.ResultType.SUCCESS, action.result);
            Assert.Contains(201, world.usedReactionList);
            Assert.Equal(-0.2f, world.currentWorldReaction.abilityProfitPercentDic[COAL]);
            Assert.Equal(dfp - 20f, DarkForceManager.Instance.DarkForcePoints);
            Assert.Equal(ELocType.GOVERNMENT_ACTION, world.topNewsList[0].GetLocType());
        }

        [Fact]
        public void Scenario4ASpecialFollowerWithoutACandidateFallsBackOnItsRegionsOwnAction()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO4);
            GameRun.StartIn(1);
            WorldManager_Scenario4 world4 = (WorldManager_Scenario4)WorldManager.Instance;
            // Europe is not aware enough for its own actions, so London's follower takes the fallback.
            world4.PM_RecruitFollower(301, Leo_Follower_Type.SPECIAL_FOLLOWER);
            world4.PM_ExecuteSpecialFollower();
            WorldReactionData action = world4.activeReactionList.Find(r => r.holdCityId == 301);
            Assert.Equal(203, action.Id);
            Assert.Equal(new[] { 3101, 3102 }, action.modifyAblities);
        }

        [Fact]
        public void J24_QueuedNewsShowsAsPopupSmallNewsAndTickerAndACopLandsInTheLists()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            NewsManager news = NewsManager.Instance;
            news.PanelNewsList.Add(new NewsPopup { ID = 1, priorityType = SequencePriorityType.MUST_SHOW, lastTime = 5 });
            news.SmallNewsList.Add(new NewsSmall { ID = 2, mustHave = true, lastTime = 5 });
            news.ScrollNewsList.Add(new NewsScrolling { ID = 3 });
            Engine.RunFrames(PERIOD);

            Panel_NewsHint popup = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsHint) as Panel_NewsHint;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("Welcome to the dark side", popup.RedPanel.transform.Find("img_mask/titleImage/TitleText").GetComponent<Text>().text);
            Panel_NewsSmall small = UIManager.Instance.GetPanel(UIPanelType.InGame_NewsSmall) as Panel_NewsSmall;
            Assert.True(small.gameObject.activeSelf);
            Assert.Equal("Coins to collect", small.titleText.text);
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            Assert.Equal("The world is warming. Disasters grow stronger.", hud.tickerText.text);
            GameRun.Click("RedPanel/ButtonClose");
            Assert.False(popup.gameObject.activeSelf);

            // A news item that opens a climate summit: the ticker, the news list and the top news.
            news.PanelNewsList.Add(new NewsPopup { ID = 1, affectWorldType = "101", priorityType = SequencePriorityType.MUST_SHOW, lastTime = 5 });
            Engine.RunFrames(PERIOD);
            WorldReactionData cop = WorldManager.Instance.activeReactionList.Find(r => r.type == WorldReactionType.COP_VOTE);
            Assert.NotNull(NewsList.Instance.GetNewsListItem(NewsListType.COP, cop.holdCityId));
            Assert.Equal(ELocType.COP_OPEN, WorldManager.Instance.topNewsList[0].GetLocType());
            Assert.Contains(CityEventType.COP, WorldManager.Instance.GetSourceNode(cop.holdCityId).CityEventTypeList);
        }

        [Fact]
        public void J25_ACityIconOpensItsPopupAndTheRegionsCoinBubblePays()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            AbilityManager.Instance.GenerateAbility(COAL, true);
            Engine.RunFrames(2 * PERIOD);

            Panel_SourceBillboard billboard = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            SourceIcon newYork = billboard.GetSourceIcon(101);
            // With South America selected, the popup's description is of the city's own region.
            Host.ClickEarth(2);
            Engine.RunFrames(2);
            GameRun.Click("City_101_Icon/IconContainer");
            Assert.True(newYork.cityContainer.activeSelf);
            Assert.Equal("New York", newYork.cityNameText.text);
            Assert.Equal("North America", (UIManager.Instance.GetPanel(UIPanelType.PopUp_Description) as Panel_Description).titleText.text);
            GameRun.Click("City_101_Icon/IconContainer");
            Assert.False(newYork.cityContainer.activeSelf);

            // Two periods of coal profit fill North America's coin bubble; touching the region
            // pays it and the bubble goes.
            Region northAmerica = world[1];
            Assert.True(northAmerica.moneyPackVFX.gameObject.activeInHierarchy);
            float dfp = DarkForceManager.Instance.DarkForcePoints;
            Host.ClickEarth(1);
            Engine.RunFrames(2);
            Assert.Equal(dfp + world.OneCoinValue, DarkForceManager.Instance.DarkForcePoints);
            Assert.False(northAmerica.moneyPackVFX.gameObject.activeInHierarchy);
        }

        [Fact]
        public void J29_Scenario2CitiesEmitWithoutAbilitiesAndWarmingPaysPerDegree()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO2);
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            Assert.IsType<WorldManager_Scenario2>(world);
            Assert.Empty(AbilityManager.Instance.LearntAbilities);
            float dfp = DarkForceManager.Instance.DarkForcePoints;
            float temperature = world.WorldTemperature;

            Engine.RunFrames(PERIOD);
            Assert.True(world.PollutionAmount > 0f);
            Assert.True(world.WorldTemperature > temperature);
            // The points show whole; the fraction waits for the next income.
            Assert.Equal(world.WorldTemperature - temperature, world.GetDeltaTemperature(), 4);
            Assert.Equal(Mathf.FloorToInt(dfp + world.GetDeltaTemperature() * world.GlobalTable.CurrencyPerDegree), DarkForceManager.Instance.DarkForcePoints);

            // The ability map invests in a disaster power (50) and, pressed again, withdraws it.
            DarkForceManager.Instance.IncreaseDFP(50);
            GameRun.Click("RightContainer/AbilityButton");
            GameRun.Click("MainPanel/AbilityIcon_1902");
            GameRun.Click("RightContainer/ActiveButton");
            Assert.Contains(1902, AbilityManager.Instance.LearntAbilities);
            GameRun.Click("RightContainer/ActiveButton");
            Assert.DoesNotContain(1902, AbilityManager.Instance.LearntAbilities);
        }

        [Fact]
        public void Scenario2ALearntDisasterPowerLetsItsCityDisasterFollowACast()
        {
            foreach (bool learnt in new[] { false, true })
            {
                GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO2);
                GameRun.StartIn(1);
                if (learnt)
                {
                    // The pestilence power of every region: their trigger chances add up past 1.
                    for (int region = 1; region <= 6; region++)
                    {
                        AbilityManager.Instance.GenerateAbility(region * 1000 + 902, false);
                    }
                }

                // A hot cyclone on New York; the city disasters that follow are recorded by city.
                GameRun.ChooseChargedDisaster();
                Host.ClickEarth(1, 101);
                HashSet<int> pestilenceCities = new HashSet<int>();
                int cityDisasters = 0;
                for (int i = 0; i < 12; i++)
                {
                    Engine.RunFrames(PERIOD);
                    foreach (DisasterBase disaster in DisasterManager.Instance.activeDisasterList)
                    {
                        if (DisasterSequenceManager.Instance.IsCityDisaster(disaster.type))
                        {
                            cityDisasters++;
                        }
                        if (disaster.type == EDisasterType.PESTILENCE)
                        {
                            pestilenceCities.Add(disaster.InfluencedSourceId);
                        }
                    }
                }
                if (learnt)
                {
                    // It breaks out and spreads along the city links.
                    Assert.True(pestilenceCities.Count > 1, pestilenceCities.Count + " cities");
                }
                else
                {
                    Assert.Equal(0, cityDisasters);
                }
            }
        }

        [Fact]
        public void J29_Scenario5AShippingLanePaysIntoItsHarbourAndTheDarkForceTargetWins()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO5);
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            Assert.IsType<Region_Scenario5>(world[2]);
            DarkForceManager.Instance.IncreaseDFP(100);

            // Coal, then the shipping lane from North America to South America (lane 1).
            GameRun.Click("RightContainer/AbilityButton");
            GameRun.Click("MainPanel/AbilityIcon_1101");
            GameRun.Click("RightContainer/ActiveButton");
            GameRun.Click("MainPanel/AbilityIcon_1201");
            GameRun.Click("RightContainer/ActiveButton");
            GameRun.Click("Panel_AbilityMap/RightContainer/Close");
            Engine.RunFrames(PERIOD);

            // The lane's profit goes into the importing region's harbour, 2 * 100 + 1, not its
            // coin bubble.
            HarborData harbour = world.harborDatas[201];
            Assert.True(harbour.IsActive);
            Assert.Equal(AbilityManager.Instance.AbilityDictionary[1201].profitOneTurn, harbour.currencyNotCollect, 4);
            Assert.Equal(0f, world.harborDatas[101].currencyNotCollect);

            WinLoseManager_Scenario5 rules = (WinLoseManager_Scenario5)WinLoseManager.Instance;
            DarkForceManager.Instance.IncreaseDFP(rules.WinDarkForcePoints - DarkForceManager.Instance.DarkForcePoints);
            Engine.RunFrames(PERIOD);
            Assert.True(rules.IsWin);
            Panel_PopUpMessageBox result = Object.FindObjectOfType<Panel_PopUpMessageBox>();
            Assert.Equal("You gathered a dark fortune!", result.contentText.text);
        }

        [Fact]
        public void J29_Scenario6DaysPassExploringFindsItemsTravelCostsAndObjectivesWin()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO6);
            GameRun.StartIn(1);
            // The survivor is born on the touched block of the start region.
            Host.ClickEarth(1);
            Engine.RunFrames(2);
            TravelManager travel = TravelManager.Instance;
            LogicResManager resources = LogicResManager.Instance;
            Assert.Equal(1, travel.CurrentRegionId);
            System.DateTime day = TimeManager.Instance.GameTime;
            Engine.RunFrames(PERIOD);
            Assert.Equal(day.AddDays(1), TimeManager.Instance.GameTime);

            // The abandoned supermarket costs 10 fuel and 5 food and holds canned food (+20 food).
            GameRun.Click("Panel_Hud_Scenario6/Explore");
            GameRun.Click("Explore_0");
            Assert.Equal(new[] { 1 }, InventoryManager.Instance.ItemIds);
            Assert.Equal(50f, resources.GetCurResourceValue(ELogicResType.eStart));
            Assert.Equal(75f, resources.GetCurResourceValue(ELogicResType.Health));
            GameRun.Click("RewardCover/BG");
            Engine.RunFrames(PERIOD);
            Assert.Equal("LOC_Scenario6_Objective_2", ObjectiveManager.Instance.GetCurrentObjective().LocObj);

            // A trip to Europe, another region, costs twice 10 fuel and 5 water.
            GameRun.Click("Panel_Hud_Scenario6/Travel");
            Host.ClickEarth(3);
            Engine.RunFrames(2);
            Assert.Equal(1, travel.CurrentRegionId);
            Host.ClickEarth(3);
            Engine.RunFrames(2);
            Assert.Equal(3, travel.CurrentRegionId);
            Assert.Equal(30f, resources.GetCurResourceValue(ELogicResType.eStart));
            Assert.Equal(50f, resources.GetCurResourceValue(ELogicResType.Jeep));
            GameRun.Click("RewardCover/BG");

            // Two more explorations finish the last objective. Each day checks one objective, and
            // the win is seen the day after the last.
            for (int i = 0; i < 2; i++)
            {
                GameRun.Click("Panel_Hud_Scenario6/Explore");
                GameRun.Click("Explore_0");
                GameRun.Click("RewardCover/BG");
            }
            Engine.RunFrames(3 * PERIOD);
            Assert.True(ObjectiveManager.Instance.IsAllObjectiveFinished());
            Assert.True(WinLoseManager.Instance.IsWin);
            Panel_PopUpMessageBox result = Object.FindObjectOfType<Panel_PopUpMessageBox>();
            Assert.Equal("You completed every objective!", result.contentText.text);
        }

        [Fact]
        public void J30_TheDateToastHidesAfterFiveSecondsAndThePrecastRingShowsWhileAiming()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            // No script shows the date toast; it is shown through UIManager as its caller would.
            UIManager.Instance.ShowPanel(UIPanelType.InGame_ShowTime, true);
            Panel_ShowTime toast = UIManager.Instance.GetPanel(UIPanelType.InGame_ShowTime) as Panel_ShowTime;
            Assert.True(toast.gameObject.activeSelf);
            Assert.Equal(TimeManager.Instance.GameTime.ToShortDateString(), toast.timeText.text);
            Engine.RunFrames(5 * 30 + 2);
            Assert.False(toast.gameObject.activeSelf);

            // The disaster button opens the ring; the cast on the globe closes it.
            GameRun.ChooseChargedDisaster();
            UIPanelBase ring = UIManager.Instance.GetPanel(UIPanelType.Disaster_Precast);
            Assert.True(ring.gameObject.activeSelf);
            Assert.Equal(new Vector3(0.5f, 0.5f, 0f), DisasterPrecastEffect.s_ray_viewPos);
            Host.ClickEarth(2);
            Engine.RunFrames(2);
            Assert.False(ring.gameObject.activeSelf);
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            Assert.DoesNotContain("(+", hud.temperatureText.text);
        }

        [Fact]
        public void EquippedSkillsChangeTheBubblesTokensTheCastCooldownAndADestroyedCitysToken()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            DisasterPointManager points = DisasterManager.Instance.disasterPointManager;
            AbilityManager.Instance.GenerateAbility(COAL, true);

            // Emitting cities make bubbles of CO2_Bubble_Token tokens; with "Greedy bubbles" (skill 3) 25% more, rounded up.
            List<int> bubbles = new List<int>();
            EventManager.Instance.OnCarbonBarbleGenerate += (sender, args) => bubbles.Add(args.cityId);
            foreach (int bonus in new[] { 0, 1 })
            {
                SkillMapManager.Instance.OnEquippedSkill(1, bonus == 0 ? 1 : 3);
                bubbles.Clear();
                for (int i = 0; i < world.GlobalTable.CO2BubbleInterval && bubbles.Count == 0; i++)
                {
                    Engine.RunFrames(PERIOD);
                }
                CO2BubbleVFX cloud = world.GetSourceNode(bubbles[0]).CO2EffectBehaviour.CO2VFX;
                int tokens = points.DisasterPoints;
                cloud.OnPointerClick(null);
                Assert.Equal(tokens + world.GlobalTable.CO2BubbleToken + bonus, points.DisasterPoints);
            }

            // A cast turns the button off for Disatser_Cooldown (6) periods, 3 with "Quick hands".
            foreach (int skill in new[] { 1, 2 })
            {
                SkillMapManager.Instance.OnEquippedSkill(2, skill);
                GameRun.ChooseChargedDisaster();
                Host.ClickEarth(2);
                Engine.RunFrames(2);
                Button button = GameObject.Find("DisasterCreator/Disaster").GetComponent<Button>();
                int castTime = TimeManager.Instance.gameTime;
                while (!button.interactable)
                {
                    Engine.RunFrames(1);
                }
                Assert.Equal(skill == 1 ? 6 : 3, TimeManager.Instance.gameTime - castTime);
            }

            // A destroyed city gives a token back with "Spoils of ruin" (skill 5) only.
            points.Increase(-points.DisasterPoints);
            foreach (int skill in new[] { 1, 5 })
            {
                SkillMapManager.Instance.OnEquippedSkill(3, skill);
                int tokens = points.DisasterPoints;
                world.GetSourceNode(skill == 1 ? 501 : 502).ApplyDisasterDamage(1e9f, EDisasterType.HOTAIR, -1, 0);
                Assert.Equal(tokens + (skill == 5 ? 1 : 0), points.DisasterPoints);
            }
        }

        [Fact]
        public void AShippingLaneExportsCarbonWithItsBonusToEachCityOfItsImportRegion()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            AbilityManager.Instance.GenerateAbility(COAL, true);
            AbilityManager.Instance.GenerateAbility(1201, true);
            Engine.RunFrames(PERIOD);

            AbilityCollectionStatic lane = Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(1201);
            foreach (SourceNode city in world[2].sourceNodeDictionary.Values)
            {
                Assert.Equal(city.sourceTable.CarbonGrowthPreturn + lane.PollutionExport * (1f + lane.PollutionExportBonus), city.PollutionPoints, 4);
            }
        }

        [Fact]
        public void Scenario5IsWonByBuyingLanesAndTouchingTheHarbours()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO5);
            GameRun.StartIn(1);
            WorldManager world = WorldManager.Instance;
            AbilityManager abilities = AbilityManager.Instance;
            Panel_SourceBillboard billboard = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            GameRun.Click("TimeButtons/TimeFast");

            // Each period: collect the coin bubbles and the harbours, and buy coal, then the
            // region's shipping lane, region by region, as soon as they are affordable.
            int periods = 0;
            for (; periods < 240 && !WinLoseManager.Instance.IsWin; periods++)
            {
                foreach (Region region in world.GetRegionDictionary().Values)
                {
                    region.OnCollectCurrency();
                }
                foreach (HarborIcon harbour in billboard.GetHarborIconDictionary().Values)
                {
                    harbour.OnClickHarbor();
                }
                for (int id = 1; id <= 6; id++)
                {
                    foreach (int ability in new[] { id * 1000 + 101, id * 1000 + 201 })
                    {
                        if (!abilities.LearntAbilities.Contains(ability) && abilities.UnlockedAbilities.Contains(ability)
                            && DarkForceManager.Instance.DarkForcePoints >= abilities.GetCost(ability))
                        {
                            abilities.GenerateAbility(ability, true);
                        }
                    }
                }
                Engine.RunFrames(FAST_PERIOD);
            }
            Assert.True(WinLoseManager.Instance.IsWin);
            Assert.True(periods < 120, periods + " periods");
        }

        [Fact]
        public void ADestroyedCityLosesItsLeoFollower()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder(), EScenarioType.SCENARIO4);
            GameRun.StartIn(1);
            WorldManager_Scenario4 world4 = (WorldManager_Scenario4)WorldManager.Instance;
            world4.PM_RecruitFollower(101, 1);
            world4.GetSourceNode(101).ApplyDisasterDamage(1e9f, EDisasterType.HOTAIR, -1, 0);
            Assert.DoesNotContain(101, world4.PM_LeoFollower_List[Leo_Follower_Type.CARBON_FOLLOWER].Keys);
            Assert.DoesNotContain(101, world4.PM_LeoFollower_RecordList);
        }

        [Fact]
        public void TouchingTheGlobeClosesAnOpenCityPopupAndAwarenessSetsTheOutline()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            SourceIcon newYork = (UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard).GetSourceIcon(101);
            GameRun.Click("City_101_Icon/IconContainer");
            Assert.True(newYork.cityContainer.activeSelf);
            Host.ClickEarth(3);
            Engine.RunFrames(2);
            Assert.False(newYork.cityContainer.activeSelf);

            Region europe = WorldManager.Instance[3];
            europe._IncreaseResearchAwareness(europe.MaxAwareness / 4f);
            Assert.Equal(0.25f, europe.regionBoundaryList[0].GetComponent<Renderer>().material.color.a, 4);
        }

        [Fact]
        public void ADisasterHighlightsItsBlockUntilItEnds()
        {
            GameRun.EnterScenario(GameRun.NewDataFolder());
            GameRun.StartIn(1);
            Block block = WorldManager.Instance.GetBlockDictionary()[WorldManager.Instance.GetSourceNode(301).BelongBlock];
            DisasterManager.Instance.CreateDisaster(EDisasterType.HOTAIR, block.transform.position, 0, 1f, -1, -1, block.blockId, 1f, 1f);
            Engine.RunFrames(2);
            Assert.NotNull(block.GetComponent<HighlightFadeOnBlock>());
            for (int i = 0; i < 20 && block.GetActiveDisasterListOnBlock().Count > 0; i++)
            {
                Engine.RunFrames(PERIOD);
            }
            Engine.RunFrames(PERIOD);
            Assert.Null(block.GetComponent<HighlightFadeOnBlock>());
        }
    }
}
