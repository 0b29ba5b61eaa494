using System.IO;
using UnityEngine;

namespace Assets.Script.Plugin.Utilities
{
    /// <summary>
    /// Reads a text file shipped under Resources, such as a CSV table, the table manifest or the
    /// localization XML.
    /// </summary>
    public class ConfigLoader
    {
        /// <summary>
        /// The path is relative to Resources and keeps its extension, e.g. "Data/tables.txt". A
        /// missing file logs an error and gives an empty string.
        /// </summary>
        public string LoadConfig(string strCsvPath)
        {
            string resourcePath = Path.ChangeExtension(strCsvPath, null);
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
            {
                Debug.LogError("config not found: " + strCsvPath);
                return string.Empty;
            }
            return asset.text;
        }
    }
}
