/// <summary>
/// Red-planet price and rewards of each scenario; the ID is the scenario (0 the tutorial, then
/// 1 to 7).
/// </summary>
public class ScenarioRedPlanetConfig : ConfigTable<ScenarioRedPlanetConfig, ScenarioRedPlanetItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/ScenarioRedPlanet.csv"; }
    }
}
