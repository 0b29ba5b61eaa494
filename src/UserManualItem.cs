using System.Collections.Generic;

/// <summary>
/// One manual page: a title key and three items, each an icon path under Resources (empty hides
/// the item), a text key and an icon scale.
/// </summary>
public class UserManualItem : ConfigTableItem
{
    public int Scenario { get; set; }

    public string LOC_Page_Title { get; set; }

    public List<string> Path_Icon { get; set; }

    public List<string> LOC_Description { get; set; }

    public List<float> Icon_Scale { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        base.Read(csvReader, nLineNumber);
        Scenario = csvReader.GetInt("Scenario", nLineNumber);
        LOC_Page_Title = csvReader.GetString("LOC_Page_Title", nLineNumber);
        Path_Icon = csvReader.GetStringList("Path_Icon", nLineNumber);
        LOC_Description = csvReader.GetStringList("LOC_Description", nLineNumber);
        Icon_Scale = csvReader.GetFloatList("Icon_Scale", nLineNumber);
    }
}
