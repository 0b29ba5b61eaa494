/*
 * Loads achievement rows from a CSV config into a dictionary keyed by each row's ID and serves
 * lookups by ID or as a list. Init must run before GetItem or GetItemList, because the dictionary
 * is only created there.
 */
using Assets.Script.Plugin.Utilities;
using System.Collections.Generic;
using UnityEngine;

public class AchievementTableConfig : Singleton<AchievementTableConfig>
{
    private Dictionary<int, AchievementTableItem> m_AllData;

    public AchievementTableConfig(){}

    public void Init(string strCsvPath)
    {
        string strCsvContent = Singleton<ConfigLoader>.Instance.LoadConfig(strCsvPath);
        // A fresh dictionary is made on every call, so calling Init again drops everything loaded
        // before.
        m_AllData = new Dictionary<int, AchievementTableItem>();

        CsvReaderAdapter Reader = new CsvReaderAdapter(strCsvContent, false);
        for (int i = 0; i < Reader.BodyLineCount; ++i)
        {
            AchievementTableItem item = new AchievementTableItem();

            item.Read(Reader, i);

            // With duplicate IDs the later row wins: the placeholder added here is replaced
            // straight away by the assignment below.
            if (!m_AllData.ContainsKey(item.ID))
            {
                m_AllData.Add(item.ID, new AchievementTableItem());
            }

            m_AllData[item.ID] = item;
        }
    }

    public AchievementTableItem GetItem(int ID)
    {
        // An unknown ID logs an error and returns null, so callers must check the result.
        if (!m_AllData.ContainsKey(ID))
        {
            Debug.LogError("AchievementTableStatic ID error: " + ID);
            return null;
        }
        return m_AllData[ID];
    }

    public List<AchievementTableItem> GetItemList()
    {
        // Builds a new list on each call, so changing the list does not change the stored table.
        List<AchievementTableItem> itemList = new List<AchievementTableItem>();
        foreach (var item in m_AllData.Values)
        {
            itemList.Add(item);
        }
        return itemList;
    }
}
