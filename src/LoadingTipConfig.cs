using System.Collections.Generic;

/// <summary>
/// Tips shown on the loading page.
/// </summary>
public class LoadingTipConfig : ConfigTable<LoadingTipConfig, LoadingTipItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/LoadingTip.csv"; }
    }

    /// <summary>
    /// The tips of one type (0 for every load, 1 to 7 for scenarios 1 to 7); empty when none.
    /// </summary>
    public List<LoadingTipItem> GetList(int nTipType)
    {
        return GetItemList().FindAll(item => item.TipType == nTipType);
    }
}
