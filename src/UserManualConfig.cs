using System.Collections.Generic;

/// <summary>
/// Pages of the in-game user manual.
/// </summary>
public class UserManualConfig : ConfigTable<UserManualConfig, UserManualItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/UserManual.csv"; }
    }

    /// <summary>
    /// The pages of one scenario (0 the tutorial, then 1 to 7) in ID order; empty when none.
    /// </summary>
    public List<UserManualItem> GetList(int nScenarioType)
    {
        return GetItemList().FindAll(item => item.Scenario == nScenarioType);
    }
}
