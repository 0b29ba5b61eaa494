/// <summary>
/// Names, prices and prerequisites of the empower skills of the skill map.
/// </summary>
public class EmpowerUIConfig : ConfigTable<EmpowerUIConfig, EmpowerUIItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/EmpowerUI.csv"; }
    }
}
