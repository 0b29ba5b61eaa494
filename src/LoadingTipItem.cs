/// <summary>
/// One loading tip: its type and its text key.
/// </summary>
public class LoadingTipItem : ConfigTableItem
{
    public int TipType { get; set; }

    public string Loc { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        base.Read(csvReader, nLineNumber);
        TipType = csvReader.GetInt("Tip_Type", nLineNumber);
        Loc = csvReader.GetString("LOC_Tip", nLineNumber);
    }
}
