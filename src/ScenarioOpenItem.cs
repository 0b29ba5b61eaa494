/// <summary>
/// Is_Open is 0 for a scenario still coming soon, 1 for a released one.
/// </summary>
public class ScenarioOpenItem : ConfigTableItem
{
    public int Is_Open { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        base.Read(csvReader, nLineNumber);
        Is_Open = csvReader.GetInt("Is_Open", nLineNumber);
    }
}
