using Assets.Script.Plugin.Utilities;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Game switches shared by the menus and the scenario: the Facebook sign-in shown by the
    /// settings and start menu, and the human-conflict (riot) rules of the city icons.
    /// </summary>
    public class GameSettings : Singleton<GameSettings>
    {
        /// <summary>
        /// Mirrors the Facebook login; the settings panel and CWFacebook keep it up to date.
        /// </summary>
        public bool IsFacebookConnected { get; set; }

        /// <summary>
        /// Living cities offer the riot (human conflict) button.
        /// </summary>
        public bool IsEnableHumanConflict { get; set; }

        /// <summary>
        /// Riots start by themselves on the offered cities and cost nothing.
        /// </summary>
        public bool IsEnhanceHumanConflict { get; set; }

        public GameSettings()
        {
            IsEnableHumanConflict = true;
        }
    }
}
