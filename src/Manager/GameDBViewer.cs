/*
 * Loads the static configuration tables from CSV and exposes the first instance of this component
 * through Instance. Initialize reads a manifest whose first line is kept in relatedPath and whose
 * following lines each name one table. Each table is parsed row by row into models keyed by their
 * ID column, and the result is handed to StaticDataManager together with the row type. After all
 * tables are loaded, RegionLinkStatic.Load runs, then Reset.
 */
using Assets.Script.Data;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class GameDBViewer : MonoBehaviour
    {
        /// <summary>
        /// Set by the first GameDBViewer whose Awake runs, so Instance returns null before that.
        /// </summary>
        private static GameDBViewer _instance = null;
        /// <summary>
        /// Unity serializes public fields, so these defaults can be changed in the Inspector.
        /// </summary>
        public int Debug_Disaster_Cost = 20;
        public Vector3 Debug_Camera_New_Game_Position = new Vector3(0f, 0f, 0f);
        public float Debug_Camera_Focus_Size = 60f;
        public float Debug_Leo_Week_Before_Tutorial = 0.1f;
        public string relatedPath = string.Empty;
        private Dictionary<string, StaticFileHashInfo> staticFileHashDic = new Dictionary<string, StaticFileHashInfo>();

        public static GameDBViewer Instance
        {
            get
            {
                return _instance;
            }
        }

        private void Awake()
        {
            if(_instance)
            {
                // Destroy(this) removes only this duplicate component, and leaves its GameObject
                // and the first instance in place.
                Destroy(this);
            }
            else
            {
                _instance = this;
            }
        }

        public void Initialize(string resourcePath)
        {
            LoadCSVConfig(resourcePath);
            RegionLinkStatic.Load();
            Reset();
        }

        public void Reset()
        {

        }

        private void LoadCSVConfig(string filePath)
        {
            DateTime nBeginTime = DateTime.Now;
            string sPath = Path.GetDirectoryName(filePath) + "/" + Path.GetFileNameWithoutExtension(filePath);
            string namesStatement = Singleton<ConfigLoader>.Instance.LoadConfig(filePath);
            List<string> names = new List<string>();
            using(StringReader reader = new StringReader(namesStatement))
            {
                // The manifest's first line is a path kept in relatedPath, and table names follow
                // one per line until the first empty line or the end of the text.
                relatedPath = reader.ReadLine();
                while(true)
                {
                    string line = reader.ReadLine();
                    if(string.IsNullOrEmpty(line))
                    {
                        break;
                    }
                    names.Add(line);
                }
            }
            foreach(string name in names)
            {
                string[] tmp = name.Split(';');
                // Each line must contain a ';'. A line such as "Region;csv" becomes loadName
                // "Region.csv" and factory key "region.csv".
                string loadName = tmp[0] + "." + tmp[1];
                string statement = Singleton<ConfigLoader>.Instance.LoadConfig(loadName);
                string csv = Path.GetFileNameWithoutExtension(loadName).ToLower() + ".csv";
                bool isBreak = false;
                Type config=null;
                Dictionary<int, OMFBaseStaticModel> configData = new Dictionary<int, OMFBaseStaticModel>();
                CsvReaderAdapter readerr = new CsvReaderAdapter(statement, false);
                readerr.Name = loadName;
                for(int jj = 0; jj < readerr.BodyLineCount; ++jj)
                {
                    // A new item is created for every row. A null from the factory stops parsing
                    // of that table and skips the table entirely.
                    IConfigItem configItem = Singleton<ConfigItemFactory>.Instance.CreateConfigItem(csv);
                    if(configItem == null)
                    {
                        isBreak = true;
                        break;
                    }
                    configItem.Read(readerr, jj);
                    OMFBaseStaticModel omfBaseStaticModel = configItem as OMFBaseStaticModel;
                    // The ID column overwrites any Id set by Read and becomes the dictionary key.
                    // The as-cast requires every item to derive from OMFBaseStaticModel.
                    omfBaseStaticModel.Id = readerr.GetInt("ID", jj);
                    try
                    {
                        // Add throws on a repeated ID, so the first row with a given ID is kept
                        // and later duplicates are dropped without notice.
                        configData.Add(omfBaseStaticModel.Id, omfBaseStaticModel);
                    }
                    catch
                    {
                    }
                    if(config == null)
                    {
                        // The row type comes from the first item and is passed to
                        // StaticDataManager with the table.
                        config = configItem.GetType();
                    }
                }
                if(isBreak == false)
                {
                    Singleton<StaticDataManager>.GetInstance().Load(config, configData);
                }
            }
            DateTime endTime = DateTime.Now;
            TimeSpan tt = endTime - nBeginTime;
            Debug.LogWarning("csv load time: " + tt.TotalMilliseconds);
        }

        internal class StaticFileHashInfo
        {
            public bool bNeedUpdate = false;
            public string name = string.Empty;
            public string localHash = string.Empty;
            public string serverHash = string.Empty;
            public string localSavePath = string.Empty;
        }
    }
}
