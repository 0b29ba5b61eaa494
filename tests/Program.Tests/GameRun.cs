using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// Starts the game as the host does: a fresh world, the title scene's object with ApplicationMgr,
    /// and frames. A run keeps its data folder so that a second run sees what the first saved.
    /// </summary>
    public static class GameRun
    {
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void Start(string dataFolder, int frames = 1)
        {
            Environment.SetEnvironmentVariable("PROGRAM_DATA_DIR", dataFolder);
            Engine.Reset();
            new GameObject("ApplicationMgr").AddComponent<ApplicationMgr>();
            Engine.RunFrames(frames);
        }

        /// <summary>
        /// Enters a scenario (scenario 1 unless named) on easy with a profile past the tutorial,
        /// unlocking it, through scenario select as a player does, and waits for the loading page
        /// to go. Random draws are seeded so a run repeats.
        /// </summary>
        public static void EnterScenario(string dataFolder, EScenarioType scenario = EScenarioType.SCENARIO1)
        {
            Start(dataFolder, 120);
            UnityEngine.Random.InitState(1);
            ScenarioManager.Instance.IsTutorialFinished = true;
            if (scenario != EScenarioType.SCENARIO1)
            {
                ScenarioManager.Instance.UnLockScenario(scenario);
            }
            Click("Menu/Start");
            Click("Scenarios/Scenario_" + (int)scenario);
            Click("Difficulty_1");
            Click("PlayButton");
            Engine.RunFrames(60);
        }

        /// <summary>
        /// Touches the region on the globe and confirms it as the start region.
        /// </summary>
        public static void StartIn(int regionId)
        {
            Host.ClickEarth(regionId);
            Engine.RunFrames(2);
            Click("Panel_StartRegionButton/Confirm");
        }

        /// <summary>
        /// Shows the disaster button, as its news does, fills its tokens from a CO2 bubble over New
        /// York and presses it, so that the next touch on the globe casts.
        /// </summary>
        public static void ChooseChargedDisaster()
        {
            SequenceManager.Instance.IsDisasterButtonShow = true;
            WorldManager.Instance.ManuallyCreateBubble(101, DisasterManager.Instance.disasterPointManager.MaxPoints);
            Engine.RunFrames(1);
            Click("DisasterCreator/Disaster");
        }

        /// <summary>
        /// Clicks, as a player does, the shown and interactable button whose path from its panel
        /// (e.g. "Panel_StartMenu/Menu/Start") ends with path, then runs a few frames.
        /// </summary>
        public static void Click(string path)
        {
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                string full = button.name;
                for (Transform t = button.transform.parent; t != null; t = t.parent)
                {
                    full = t.name + "/" + full;
                }
                if (button.gameObject.activeInHierarchy && button.interactable && (full == path || full.EndsWith("/" + path)))
                {
                    button.onClick.Invoke();
                    Engine.RunFrames(3);
                    return;
                }
            }
            Assert.Fail("no shown button " + path);
        }
    }
}
