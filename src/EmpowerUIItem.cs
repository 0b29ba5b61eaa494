/// <summary>
/// Display data of one empower skill: text keys, red-planet cost and up to three prerequisite
/// skills (0 for none).
/// </summary>
public class EmpowerUIItem : ConfigTableItem
{
    /// <summary>
    /// Read from the same Empower_Ability_ID column as EmpowerCollectionItem, so an ability's
    /// display row and its effect rows can be matched on this value.
    /// </summary>
    public int EmpowerAbilityId { get; set; }

    public int Cost { get; set; }

    public string LocName { get; set; }

    public string LocExplain { get; set; }

    public int PreRequestAbilityId01 { get; set; }

    public int PreRequestAbilityId02 { get; set; }

    public int PreRequestAbilityId03 { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        // The base class fills its own fields first; each value below then comes from the column
        // with that exact header in row nLineNumber.
        base.Read(csvReader, nLineNumber);
        EmpowerAbilityId = csvReader.GetInt("Empower_Ability_ID", nLineNumber);
        Cost = csvReader.GetInt("Cost", nLineNumber);
        LocName = csvReader.GetString("LOC_NAME", nLineNumber);
        LocExplain = csvReader.GetString("LOC_EXPLAIN", nLineNumber);
        PreRequestAbilityId01 = csvReader.GetInt("Pre_Request_Ability_ID_01", nLineNumber);
        PreRequestAbilityId02 = csvReader.GetInt("Pre_Request_Ability_ID_02", nLineNumber);
        PreRequestAbilityId03 = csvReader.GetInt("Pre_Request_Ability_ID_03", nLineNumber);
    }
}
