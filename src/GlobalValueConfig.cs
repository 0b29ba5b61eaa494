using System.Collections.Generic;
using Assets.Script.Plugin.Utilities;
using UnityEngine;

/// <summary>
/// Named settings read from Config/GlobalValue.csv (columns Key, Value) on first use, such as
/// "rp", the red planets a new profile starts with, and "facebookUrl", the link a share posts.
/// </summary>
public class GlobalValueConfig : Singleton<GlobalValueConfig>
{
    private const string CsvPath = "Config/GlobalValue.csv";

    private Dictionary<string, string> _values;

    /// <summary>
    /// The value of a key as text; an unknown key logs an error and gives null.
    /// </summary>
    public string GetValue(string key)
    {
        if (_values == null)
        {
            _values = new Dictionary<string, string>();
            CsvReaderAdapter reader = new CsvReaderAdapter(Singleton<ConfigLoader>.Instance.LoadConfig(CsvPath), false);
            for (int i = 0; i < reader.BodyLineCount; ++i)
            {
                _values[reader.GetString("Key", i)] = reader.GetString("Value", i);
            }
        }
        string value;
        if (!_values.TryGetValue(key, out value))
        {
            Debug.LogError("GlobalValue key not found: " + key);
        }
        return value;
    }
}
