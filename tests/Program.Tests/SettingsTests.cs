using System;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.UI;
using Assets.ServiceSocial;
using DataTrack;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J9 to J13: settings, the user manual, social sign-ins and sharing, local notifications and
    /// the prompts, reached from the start menu as a player does.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PROGRAM_UPDATE_DIR", null);
        }

        /// <summary>
        /// Points the update server at a new folder and returns it.
        /// </summary>
        private static string UpdateFolder()
        {
            string folder = GameRun.NewDataFolder();
            Environment.SetEnvironmentVariable("PROGRAM_UPDATE_DIR", folder);
            return folder;
        }

        private static T Panel<T>(UIPanelType type) where T : UIPanelBase
        {
            return UIGeneralManager.Instance.GetPanel(type) as T;
        }

        [Fact]
        public void J9_SettingsMuteLowerQualityContactAndChangeLanguageBackToTheTitle()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data, 120);
            GameRun.Click("Menu/Option");
            Panel_Settings settings = Panel<Panel_Settings>(UIPanelType.InGame_Settings);
            Assert.Equal("On", settings.txt_bgm.text);
            Assert.False(settings.ButtonSaveQuit.gameObject.activeSelf);

            GameRun.Click("Panel_Settings/BGM");
            GameRun.Click("Panel_Settings/SFX");
            Assert.Equal("Off", settings.txt_bgm.text);
            Assert.Equal("Off", settings.txt_sfx.text);
            GameRun.Click("Quality/QualitySetting");
            Assert.Equal("Low", settings.txt_quality.text);
            Assert.Equal(ApplicationMgr.SHADER_LOD_LOW, Shader.globalMaximumLOD);
            GameRun.Click("Panel_Settings/ContactUs");
            Assert.Equal("mailto:support@example.com", Engine.LastOpenedUrl);

            // A new language asks first, then reloads the title.
            GameRun.Click("Panel_Settings/LanguageSetting");
            GameRun.Click("Languages_2");
            GameRun.Click("Panel_PopUpMessageBox/Now");
            Engine.RunFrames(120);
            Assert.False(settings.gameObject.activeSelf);
            Assert.True(Panel<Panel_StartMenu>(UIPanelType.Start_Menu).gameObject.activeSelf);

            GameRun.Start(data, 120);
            Assert.True(SoundManager.Instance.mutedMusic);
            Assert.True(SoundManager.Instance.mutedSFX);
            Assert.False(GlobalSettings.Instance.IsUseHighQuality);
            Assert.Equal(LocalizationManager.ELanguage.FRENCH, LocalizationManager.Instance.LocalizationLanguage);
        }

        [Fact]
        public void J10_UserManualShowsTheScenarioPagesAndASwipeSnapsToTheNextPage()
        {
            GameRun.Start(GameRun.NewDataFolder(), 120);
            ScenarioManager.Instance.CurrentScenarioType = EScenarioType.SCENARIO1;
            GameRun.Click("Menu/Option");
            // The settings' User manual button, shown in a scenario.
            Panel<Panel_Settings>(UIPanelType.InGame_Settings).OnClickUserManual();
            Panel_UserManual manual = Panel<Panel_UserManual>(UIPanelType.User_Manual);

            List<string> titles = new List<string>();
            foreach (Transform page in manual.ContentTran)
            {
                if (page.gameObject.activeSelf)
                {
                    titles.Add(page.GetComponent<Panel_UserManual_Page>().Page_Title.text);
                }
            }
            Assert.Equal(new[] { "Your goal", "The basics" }, titles);

            // A quick swipe to the left moves one page on.
            manual.OnStartDrag();
            manual.ContentTran.anchoredPosition = new Vector2(-300f, 0f);
            Engine.RunFrames(1);
            manual.OnStopDrag();
            Engine.RunFrames(30);
            Assert.Equal(-1280f, manual.ContentTran.anchoredPosition.x);

            GameRun.Click("Panel_UserManual/Close");
            Assert.Null(UIGeneralManager.Instance.GetPanel(UIPanelType.User_Manual));
        }

        [Fact]
        public void J11_SignInsAreRefusedAndTheSharePromptTriesFacebook()
        {
            List<string> log = new List<string>();
            Engine.LogHandler = log.Add;
            GameRun.Start(GameRun.NewDataFolder(), 120);
            Assert.Contains("Failed Authenticate!!", log);

            GameRun.Click("Menu/FBConnect");
            Assert.StartsWith("Cancelled", SocialManager.Instance.facebook.LastResponse);
            Assert.False(GameSettings.Instance.IsFacebookConnected);
            GameRun.Click("Menu/Leaderboard");
            GameRun.Click("Menu/Achievement");
            Assert.Contains("ShowLeaderboardUI", log);
            Assert.False(Social.localUser.authenticated);

            // Not signed in, a share opens the prompt; its Share button tries to sign in.
            SocialManager.Instance.facebook.Share();
            Panel_share share = Panel<Panel_share>(UIPanelType.SocialShare);
            Assert.True(share.gameObject.activeSelf);
            GameRun.Click("Panel_share/Share");
            Assert.False(share.gameObject.activeSelf);
            DataTrackEvent last = DataTrackManager.Instance.Events.FindLast(e => e.Type == EDataTrackType.Facebook);
            Assert.Equal("USER_CANCELED", last.Values["Result"]);
            Engine.LogHandler = Console.WriteLine;
        }

        [Fact]
        public void J12_AllowedRemindersAreScheduledOnPauseAndCancelledOnResume()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data, 120);
            AndroidJavaObject.StaticCalls.Clear();
            Engine.Pause(true);
            Engine.Pause(false);
            Assert.Empty(AndroidJavaObject.StaticCalls);

            GameRun.Click("NotifyWarning/AllowNotify");
            Engine.Pause(true);
            List<AndroidJavaCall> scheduled = AndroidJavaObject.StaticCalls.FindAll(c => c.MethodName == "SetNotification");
            // The unfinished tutorial's reminder in an hour, then five retention reminders.
            Assert.Equal(6, scheduled.Count);
            Assert.Equal("Finish the tutorial and start heating the planet!", scheduled[0].Args[3]);
            Assert.InRange((long)scheduled[0].Args[1], 3590000L, 3600000L);

            Engine.Pause(false);
            Assert.Equal(6, AndroidJavaObject.StaticCalls.FindAll(c => c.MethodName == "CancelNotification").Count);

            // Past the tutorial, in scenario 4, the first reminder is that scenario's own.
            GameRun.EnterScenario(data, EScenarioType.SCENARIO4);
            AndroidJavaObject.StaticCalls.Clear();
            Engine.Pause(true);
            Assert.Equal("Leo's followers are growing. Come back!", AndroidJavaObject.StaticCalls.Find(c => c.MethodName == "SetNotification").Args[3]);
        }

        [Fact]
        public void J13_PromptsAskToQuitAndToLowerQualityAndLoadingDotsCycle()
        {
            GameRun.Start(GameRun.NewDataFolder(), 120);
            Input.pressedKey = KeyCode.Escape;
            Engine.RunFrames(2);
            GameRun.Click("Panel_AskQuit/Cancel");
            Assert.False(Engine.QuitRequested);
            Input.pressedKey = KeyCode.Escape;
            Engine.RunFrames(2);
            GameRun.Click("Panel_AskQuit/Confirm");
            Assert.True(Engine.QuitRequested);

            // Twenty seconds at 10 frames a second in high quality: a whole ten-second window is
            // slow, whatever frames an earlier run of the process left in the current window.
            for (int i = 0; i < 200; i++)
            {
                Singleton<FPSChecker>.Instance.OnUpdate(0.1f);
            }
            GameRun.Click("Panel_AskQuality/Confirm");
            Assert.False(GlobalSettings.Instance.IsUseHighQuality);

            Panel_IngameLoading loading = UIGeneralManager.Instance.ShowPanel(UIPanelType.Ingame_loading) as Panel_IngameLoading;
            Engine.RunFrames(1);
            Assert.Equal(".", loading.text_progress.text);
            Engine.RunFrames(16);
            Assert.Equal("..", loading.text_progress.text);
        }

        [Fact]
        public void J13_APatchIsOfferedWithItsSizeDownloadedWithProgressAndShownAsTheVersion()
        {
            string server = UpdateFolder();
            File.WriteAllText(Path.Combine(server, "manifest.txt"), "app=1.0.0.0\npatch=1.0.2.0\nfile=p.bin\nstore=s");
            File.WriteAllBytes(Path.Combine(server, "p.bin"), new byte[1048576]);
            string data = GameRun.NewDataFolder();
            GameRun.Start(data);
            Panel_DynamicUpdate update = Panel<Panel_DynamicUpdate>(UIPanelType.Dynamic_Update);
            Assert.Equal("Download size: 1.0 MB", update.FileSize.text);

            GameRun.Click("Box/Confirm");
            Assert.Equal("18%", update.UpdatingProgress.text);
            Engine.RunFrames(120);
            Assert.Equal(1048576, new FileInfo(Path.Combine(data, "p.bin")).Length);
            Assert.Equal("Version 1.0.2.0", Panel<Panel_StartMenu>(UIPanelType.Start_Menu).VersionText.text);
        }

        [Fact]
        public void AnUnreachableServerAsksToRetryANewerAppOpensTheStoreAndTheSameVersionGoesOn()
        {
            string server = UpdateFolder();
            GameRun.Start(GameRun.NewDataFolder());
            Panel_DynamicUpdate update = Panel<Panel_DynamicUpdate>(UIPanelType.Dynamic_Update);
            Assert.True(update.AskRetry.activeSelf);

            File.WriteAllText(Path.Combine(server, "manifest.txt"), "app=1.1.0.0\npatch=1.0.0.0\nfile=p.bin\nstore=market://app");
            GameRun.Click("Box/Confirm");
            Assert.True(update.AskAppUpdate.activeSelf);
            GameRun.Click("Box/Confirm");
            Assert.Equal("market://app", Engine.LastOpenedUrl);

            File.WriteAllText(Path.Combine(server, "manifest.txt"), "app=1.0.0.0\npatch=1.0.0.0\nfile=p.bin\nstore=s");
            GameRun.Start(GameRun.NewDataFolder(), 120);
            Assert.Null(Panel<Panel_DynamicUpdate>(UIPanelType.Dynamic_Update));
            Assert.True(Panel<Panel_StartMenu>(UIPanelType.Start_Menu).gameObject.activeInHierarchy);
        }
    }
}
