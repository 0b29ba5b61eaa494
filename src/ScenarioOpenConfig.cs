/// <summary>
/// Which scenarios are released; the ID is the scenario (0 the tutorial, then 1 to 7).
/// </summary>
public class ScenarioOpenConfig : ConfigTable<ScenarioOpenConfig, ScenarioOpenItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/ScenarioOpen.csv"; }
    }
}
