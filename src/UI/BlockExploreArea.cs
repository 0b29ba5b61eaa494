using Assets.Script.Plugin.Models;

namespace Assets.Script.UI
{
    /// <summary>
    /// A place of scenario 6 that the survivor can explore in its region: what it costs, how
    /// dangerous it is and which items can be found there.
    /// </summary>
    public class BlockExploreArea : FEBaseStaticModel, IConfigItem
    {
        public int BelongRegion { get; set; }
        public string Loc_Name { get; set; }
        public int Danger_Level { get; set; }
        /// <summary>
        /// Localization keys of the items found; "0" marks an empty slot.
        /// </summary>
        public string[] Gain_ItemArr { get; set; }
        public float ResCost_Fuel { get; set; }
        public float ResCost_Health { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            BelongRegion = csvReader.GetInt("Belong_Region", nLineNumber);
            Loc_Name = csvReader.GetString("LOC_NAME", nLineNumber);
            Danger_Level = csvReader.GetInt("Danger_Level", nLineNumber);
            Gain_ItemArr = csvReader.GetStringList("Gain_Item", nLineNumber).ToArray();
            ResCost_Fuel = csvReader.GetFloat("ResCost_Fuel", nLineNumber);
            ResCost_Health = csvReader.GetFloat("ResCost_Health", nLineNumber);
        }
    }
}
