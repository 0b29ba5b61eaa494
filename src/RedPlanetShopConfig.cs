using System.Collections.Generic;

/// <summary>
/// The red-planet products of the shop.
/// </summary>
public class RedPlanetShopConfig : ConfigTable<RedPlanetShopConfig, RedPlanetShopItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/RedPlanetShop.csv"; }
    }

    /// <summary>
    /// Every product keyed by its store product id, in ID order.
    /// </summary>
    public List<KeyValuePair<string, RedPlanetShopItem>> AllData
    {
        get
        {
            List<KeyValuePair<string, RedPlanetShopItem>> list = new List<KeyValuePair<string, RedPlanetShopItem>>();
            foreach (RedPlanetShopItem item in AllItems.Values)
            {
                list.Add(new KeyValuePair<string, RedPlanetShopItem>(item.Red_Planet_Product_ID, item));
            }
            return list;
        }
    }
}
