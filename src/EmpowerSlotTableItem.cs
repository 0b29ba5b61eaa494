/// <summary>
/// How one empower slot unlocks: bought for UnlockPrice red planets (free at 0), or granted
/// once scenario UnlockScenario is cleared at difficulty UnlockDiffculty (1 to 3).
/// </summary>
public class EmpowerSlotTableItem : ConfigTableItem
{
    public int UnlockPrice { get; set; }

    public int UnlockScenario { get; set; }

    public int UnlockDiffculty { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        base.Read(csvReader, nLineNumber);
        UnlockPrice = csvReader.GetInt("Unlock_Price", nLineNumber);
        UnlockScenario = csvReader.GetInt("Unlock_Scenario", nLineNumber);
        UnlockDiffculty = csvReader.GetInt("Unlock_Difficulty", nLineNumber);
    }
}
