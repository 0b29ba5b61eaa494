using System.Collections.Generic;
using Assets.Script.Plugin.Utilities;

/// <summary>
/// A small CSV table outside the manifest, kept by ID. It loads from its default path under
/// Resources on first use unless Init has loaded it from another path first. When an ID repeats,
/// the last row wins.
/// </summary>
public abstract class ConfigTable<TConfig, TItem> : Singleton<TConfig>
    where TConfig : class, new()
    where TItem : ConfigTableItem, new()
{
    private SortedDictionary<int, TItem> _allData;

    /// <summary>
    /// Path of the table under Resources, with its extension.
    /// </summary>
    protected abstract string DefaultCsvPath { get; }

    public void Init(string strCsvPath)
    {
        string strCsvContent = Singleton<ConfigLoader>.Instance.LoadConfig(strCsvPath);
        CsvReaderAdapter reader = new CsvReaderAdapter(strCsvContent, false);
        _allData = new SortedDictionary<int, TItem>();
        for (int i = 0; i < reader.BodyLineCount; ++i)
        {
            TItem item = new TItem();
            item.Read(reader, i);
            _allData[item.ID] = item;
        }
    }

    /// <summary>
    /// Every row by ID, loading the table first if needed.
    /// </summary>
    protected SortedDictionary<int, TItem> AllItems
    {
        get
        {
            if (_allData == null)
            {
                Init(DefaultCsvPath);
            }
            return _allData;
        }
    }

    /// <summary>
    /// The row with this ID, or null.
    /// </summary>
    public TItem GetItem(int nId)
    {
        TItem item;
        AllItems.TryGetValue(nId, out item);
        return item;
    }

    /// <summary>
    /// A new list of every row in ID order.
    /// </summary>
    public List<TItem> GetItemList()
    {
        return new List<TItem>(AllItems.Values);
    }
}
