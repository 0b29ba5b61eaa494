using Assets.Script.Plugin.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Device-wide settings kept in PlayerPrefs across runs: the graphics quality (high by
    /// default).
    /// </summary>
    public class GlobalSettings : Singleton<GlobalSettings>
    {
        private const string KEY_HIGH_QUALITY = "GlobalSettings.IsUseHighQuality";

        public bool IsUseHighQuality
        {
            get { return PlayerPrefs.GetInt(KEY_HIGH_QUALITY, 1) != 0; }
            set { PlayerPrefs.SetInt(KEY_HIGH_QUALITY, value ? 1 : 0); }
        }
    }
}
