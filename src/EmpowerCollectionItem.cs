/// <summary>
/// What one empower skill changes: a stat (ModifyType below 200, an EAffection, summed per
/// disaster type; NONE applies to every type) or a flag read by number (200 and up).
/// </summary>
public class EmpowerCollectionItem : ConfigTableItem
{
    public int EmpowerAbilityId { get; set; }

    public int ModifyDisasterType { get; set; }

    public int ModifyType { get; set; }

    public float ModifyValue { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        base.Read(csvReader, nLineNumber);
        EmpowerAbilityId = csvReader.GetInt("Empower_Ability_ID", nLineNumber);
        ModifyDisasterType = csvReader.GetInt("Modify_Disaster_Type", nLineNumber);
        ModifyType = csvReader.GetInt("Modify_Type", nLineNumber);
        ModifyValue = csvReader.GetFloat("Modify_Value", nLineNumber);
    }
}
