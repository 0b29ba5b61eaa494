using System;
using System.IO;
using Assets.Script.UI;
using UnityEngine;

namespace Assets.Script.Plugin.Utilities
{
    /// <summary>
    /// Patch and app-update checks. There is no update server to ask, so a check answers "no
    /// update" and no patch is ever downloaded. It remembers the app version of the last run
    /// (PlayerPrefs) to tell whether this run is the first after an app update.
    /// </summary>
    public class DynamicUpdater : Singleton<DynamicUpdater>
    {
        private const string KEY_LAST_APP_VERSION = "DynamicUpdater.LastAppVersion";

        /// <summary>
        /// What the build says about itself.
        /// </summary>
        public class AppDescription
        {
            /// <summary>
            /// The day the build was made (yyyy-MM-dd).
            /// </summary>
            public string ProducedDate { get; set; }
        }

        private readonly bool _isJustPassAppUpdate;

        /// <summary>
        /// The installed app's version (the game assembly's version).
        /// </summary>
        public Version AppVersion { get; private set; }

        /// <summary>
        /// The version of the downloaded patch data; with no patch it is the app's own.
        /// </summary>
        public Version PersistentVersion { get; private set; }

        public AppDescription AppDesc { get; private set; }

        /// <summary>
        /// Progress of the patch download, 0 to 1; nothing is downloaded, so it stays 0.
        /// </summary>
        public float DownloadProgress { get; private set; }

        public DynamicUpdater()
        {
            AppVersion = typeof(DynamicUpdater).Assembly.GetName().Version;
            PersistentVersion = AppVersion;
            AppDesc = new AppDescription();
            AppDesc.ProducedDate = File.GetLastWriteTime(typeof(DynamicUpdater).Assembly.Location).ToString("yyyy-MM-dd");

            // A first install has no version saved yet and is not an update.
            string lastVersion = PlayerPrefs.GetString(KEY_LAST_APP_VERSION, string.Empty);
            _isJustPassAppUpdate = lastVersion.Length > 0 && lastVersion != AppVersion.ToString();
            PlayerPrefs.SetString(KEY_LAST_APP_VERSION, AppVersion.ToString());
        }

        /// <summary>
        /// True when the previous run had another app version.
        /// </summary>
        public bool IsJustPassAppUpdate()
        {
            return _isJustPassAppUpdate;
        }

        /// <summary>
        /// Shows the update screen while checking for a patch or a new app; the answer is "no
        /// update", so the screen closes and onFinished runs at once.
        /// </summary>
        public void CheckUpdate(Action onFinished)
        {
            Panel_DynamicUpdate panel = UIGeneralManager.Instance.ShowPanel(UIPanelType.Dynamic_Update) as Panel_DynamicUpdate;
            panel.ShowCheckingUpdate();
            panel.End();
            UIGeneralManager.Instance.ShowPanel(UIPanelType.Dynamic_Update, false);
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
