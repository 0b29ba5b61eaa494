using System.Collections.Generic;

/// <summary>
/// The red planets a scenario costs to unlock (0 for unlocked from the start), and what a clear
/// earns per difficulty (Easy, Normal, Hard): the first clear, then each repeat.
/// </summary>
public class ScenarioRedPlanetItem : ConfigTableItem
{
    public int Require_Red_Planet_Number { get; set; }

    public List<int> Earn_Red_Planet_Number { get; set; }

    public List<int> Repeat_Earn_Red_Planet_Number { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        base.Read(csvReader, nLineNumber);
        Require_Red_Planet_Number = csvReader.GetInt("Require_Red_Planet_Number", nLineNumber);
        Earn_Red_Planet_Number = csvReader.GetIntList("Earn_Red_Planet_Number", nLineNumber);
        Repeat_Earn_Red_Planet_Number = csvReader.GetIntList("Repeat_Earn_Red_Planet_Number", nLineNumber);
    }
}
