/*
 * Checks that LocalizationManager finds text by key in any letter case, gives a marker string for
 * an unknown key and switches language on request. Because GameRun.Start is given the same data
 * folder again, the second run reads back the saved language. Until a choice is saved, the device
 * language decides.
 */
using Assets.Script.Localization;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// J3: text by key in the saved or device language, kept across runs.
    /// </summary>
    public class LocalizationTests
    {
        [Fact]
        public void J3_TextByKeyInTheChosenLanguageKeptAcrossRuns()
        {
            string data = GameRun.NewDataFolder();
            GameRun.Start(data);
            LocalizationManager loc = LocalizationManager.Instance;
            Assert.Equal("Initializing...", loc.GetText("LOC_Loading_Initialize"));
            Assert.Equal("Initializing...", loc.GetText("loc_loading_initialize"));
            // Every unknown key returns this same marker string.
            Assert.Equal("#missingtext#", loc.GetText("LOC_NO_SUCH_KEY"));

            loc.OnUpdateLanguageSetting(LocalizationManager.ELanguage.FRENCH);
            Assert.Equal("Initialisation...", loc.GetText("LOC_Loading_Initialize"));

            // A second run reads the language saved by the first.
            GameRun.Start(data);
            Assert.Equal(LocalizationManager.ELanguage.FRENCH, LocalizationManager.Instance.LocalizationLanguage);
            Assert.Equal("Initialisation...", LocalizationManager.Instance.GetText("LOC_Loading_Initialize"));
        }

        [Fact]
        public void DeviceLanguageDecidesUntilAChoiceIsSaved()
        {
            // No frames are run; the test calls LoadData itself after each change to the device
            // language.
            GameRun.Start(GameRun.NewDataFolder(), 0);
            Application.systemLanguage = SystemLanguage.ChineseTraditional;
            LocalizationManager.Instance.LoadData();
            // A traditional Chinese device is mapped to simplified Chinese, and an unknown device
            // language falls back to English.
            Assert.Equal(LocalizationManager.ELanguage.CHINESE_SIMPLIFIED, LocalizationManager.Instance.LocalizationLanguage);

            Application.systemLanguage = SystemLanguage.Unknown;
            LocalizationManager.Instance.LoadData();
            Assert.Equal(LocalizationManager.ELanguage.ENGLISH, LocalizationManager.Instance.LocalizationLanguage);
        }
    }
}
