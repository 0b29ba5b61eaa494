/*
 * Holds one region row: four localisation strings read with GetString, then an int starting
 * research budget and a float awareness ceiling, each taken from its named column.
 */
namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// One region, keyed by region id 1..6: its texts, research budget and awareness ceiling.
    /// </summary>
    public class RegionTableStatic : FEBaseStaticModel, IConfigItem
    {
        public string LocName { get; set; }
        public string LocCarbonoverview { get; set; }
        public string LocAwarenessoverview { get; set; }
        public string LocProfitoverview { get; set; }
        /// <summary>
        /// The budget is read with GetInt and the ceiling with GetFloat. Changing either property's
        /// type means changing its getter as well, since a float result cannot be assigned to an
        /// int property without a cast.
        /// </summary>
        public int InitialResearchBudget { get; set; }
        public float MaxAwareness { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            LocName = csvReader.GetString("LOC_NAME", nLineNumber);
            LocCarbonoverview = csvReader.GetString("LOC_CARBONOVERVIEW", nLineNumber);
            LocAwarenessoverview = csvReader.GetString("LOC_AWARENESSOVERVIEW", nLineNumber);
            LocProfitoverview = csvReader.GetString("LOC_PROFITOVERVIEW", nLineNumber);
            InitialResearchBudget = csvReader.GetInt("Initial_Research_Budget", nLineNumber);
            MaxAwareness = csvReader.GetFloat("Max_Awareness", nLineNumber);
        }
    }
}
