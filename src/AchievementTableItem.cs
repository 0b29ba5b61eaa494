/// <summary>
/// Holds one achievement row. Read fills every property from a named CSV column at one body line,
/// using GetInt for the int properties and GetString for the rest. AchievementTableConfig.Init
/// calls Read once per body line and stores the row under ID.
/// </summary>
public class AchievementTableItem
{
    public AchievementTableItem(){
    }

    public int ID {
        get;
        set;
    }
    public string AchievementID {
        get;
        set;
    }
    public int Scenario {
        get;
        set;
    }
    public string LocAchievementTitle {
        get;
        set;
    }
    public string LocAchievementDescription {
        get;
        set;
    }
    public string PathIconGameCenter {
        get;
        set;
    }
    public string PathIconInGame {
        get;
        set;
    }
    public int GameMode {
        get;
        set;
    }
    public string TriggerType1 {
        get;
        set;
    }
    public string TriggerOperation1 {
        get;
        set;
    }
    public int TriggerValue1 {
        get;
        set;
    }
    public string TriggerType2 {
        get;
        set;
    }
    public string TriggerOperation2 {
        get;
        set;
    }
    /// <summary>
    /// Unlike TriggerValue1, this value is read with GetString and kept as raw text, so any numeric
    /// use has to parse it.
    /// </summary>
    public string TriggerValue2 {
        get;
        set;
    }
    /// <summary>
    /// Every property is overwritten from row nLineNumber. The column names are the literal strings
    /// below, which differ from the property names (for example "Achievement_ID" for
    /// AchievementID), so a renamed column must be changed here.
    /// </summary>
    public void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        // AchievementTableConfig uses this value as the dictionary key, so it should be unique per
        // row.
        ID = csvReader.GetInt("ID", nLineNumber);
        AchievementID = csvReader.GetString("Achievement_ID", nLineNumber);
        Scenario = csvReader.GetInt("Scenario", nLineNumber);
        LocAchievementTitle = csvReader.GetString("LOC_Achievement_Title", nLineNumber);
        LocAchievementDescription = csvReader.GetString("LOC_Achievement_Description", nLineNumber);
        PathIconGameCenter = csvReader.GetString("Path_Icon_GameCenter", nLineNumber);
        PathIconInGame = csvReader.GetString("Path_Icon_InGame", nLineNumber);
        GameMode = csvReader.GetInt("Game_Mode", nLineNumber);
        TriggerType1 = csvReader.GetString("Trigger_Type_1", nLineNumber);
        TriggerOperation1 = csvReader.GetString("Trigger_Operation_1", nLineNumber);
        TriggerValue1 = csvReader.GetInt("Trigger_Value_1", nLineNumber);
        TriggerType2 = csvReader.GetString("Trigger_Type_2", nLineNumber);
        TriggerOperation2 = csvReader.GetString("Trigger_Operation_2", nLineNumber);
        TriggerValue2 = csvReader.GetString("Trigger_Value_2", nLineNumber);
    }
}
