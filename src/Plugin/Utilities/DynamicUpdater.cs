using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Manager.General;
using Assets.Script.UI;
using UnityEngine;
using UpdateService;

namespace Assets.Script.Plugin.Utilities
{
    /// <summary>
    /// Patch and app-update checks against the update server's manifest: a newer app is sent to
    /// the store, a newer patch is downloaded into the data folder and its version kept
    /// (PlayerPrefs). It remembers the app version of the last run (PlayerPrefs) to tell whether
    /// this run is the first after an app update.
    /// </summary>
    public class DynamicUpdater : Singleton<DynamicUpdater>
    {
        private const string KEY_LAST_APP_VERSION = "DynamicUpdater.LastAppVersion";
        private const string KEY_PERSISTENT_VERSION = "DynamicUpdater.PersistentVersion";
        /// <summary>
        /// Bytes of a patch downloaded each frame.
        /// </summary>
        private const int DOWNLOAD_BYTES_PER_FRAME = 64 * 1024;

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
        /// Progress of the patch download, 0 to 1.
        /// </summary>
        public float DownloadProgress { get; private set; }

        public DynamicUpdater()
        {
            AppVersion = typeof(DynamicUpdater).Assembly.GetName().Version;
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
        /// Shows the update screen and asks the server: an unreachable server asks to retry, a
        /// newer app asks to open the store, a newer patch asks with its size and downloads; then
        /// the screen closes and onFinished runs, at once when there is nothing newer.
        /// </summary>
        public void CheckUpdate(Action onFinished)
        {
            PersistentVersion = new Version(PlayerPrefs.GetString(KEY_PERSISTENT_VERSION, AppVersion.ToString()));
            Panel_DynamicUpdate panel = UIGeneralManager.Instance.ShowPanel(UIPanelType.Dynamic_Update) as Panel_DynamicUpdate;
            panel.ShowCheckingUpdate();
            Dictionary<string, string> manifest = new Dictionary<string, string>();
            long size = 0;
            try
            {
                string text = UpdateServer.GetManifest();
                if (text == null)
                {
                    _Finish(panel, onFinished);
                    return;
                }
                foreach (string line in text.Split('\n'))
                {
                    string[] pair = line.Trim().Split(new[] { '=' }, 2);
                    if (pair.Length == 2)
                    {
                        manifest[pair[0]] = pair[1];
                    }
                }
                if (new Version(manifest["patch"]) > PersistentVersion && new Version(manifest["patch"]) > AppVersion)
                {
                    size = UpdateServer.GetFileSize(manifest["file"]);
                }
            }
            catch (IOException)
            {
                panel.ShowAskRetry(retry => { if (retry) CheckUpdate(onFinished); else _Finish(panel, onFinished); });
                return;
            }
            if (new Version(manifest["app"]) > AppVersion)
            {
                panel.ShowAskAppUpdate(ok =>
                {
                    if (ok)
                    {
                        Debug.Log("opening the store: " + manifest["store"]);
                        Application.OpenURL(manifest["store"]);
                    }
                    _Finish(panel, onFinished);
                });
            }
            else if (size > 0)
            {
                panel.ShowAskUpdate(string.Format("{0:0.0} MB", size / 1048576f), ok =>
                {
                    if (ok) ApplicationMgr.Instance.StartCoroutine(_Download(panel, manifest, onFinished));
                    else _Finish(panel, onFinished);
                });
            }
            else
            {
                _Finish(panel, onFinished);
            }
        }

        /// <summary>
        /// Copies the patch file into the data folder a part a frame, with its progress, then keeps
        /// its version.
        /// </summary>
        private IEnumerator _Download(Panel_DynamicUpdate panel, Dictionary<string, string> manifest, Action onFinished)
        {
            panel.ShowUpdating();
            DownloadProgress = 0f;
            using (Stream source = UpdateServer.Download(manifest["file"]))
            using (Stream target = File.Create(Path.Combine(Application.persistentDataPath, manifest["file"])))
            {
                byte[] buffer = new byte[DOWNLOAD_BYTES_PER_FRAME];
                int read;
                while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    target.Write(buffer, 0, read);
                    DownloadProgress = (float)target.Length / source.Length;
                    yield return null;
                }
            }
            PersistentVersion = new Version(manifest["patch"]);
            PlayerPrefs.SetString(KEY_PERSISTENT_VERSION, PersistentVersion.ToString());
            _Finish(panel, onFinished);
        }

        /// <summary>
        /// Closes the update screen and goes on.
        /// </summary>
        private void _Finish(Panel_DynamicUpdate panel, Action onFinished)
        {
            panel.End();
            UIGeneralManager.Instance.ShowPanel(UIPanelType.Dynamic_Update, false);
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
