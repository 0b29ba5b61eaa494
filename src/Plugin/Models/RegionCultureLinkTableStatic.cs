/*
 * Holds one row of the culture-link matrix as six float weights, one per target region, each read
 * from its own Region_ID column of the given line.
 */
namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// Culture link weights from one region (the row id) to regions 1..6; above 0 is a link.
    /// </summary>
    public class RegionCultureLinkTableStatic : FEBaseStaticModel, IConfigItem
    {
        /// <summary>
        /// The six regions are fixed fields, not a collection, so a seventh would need its own
        /// property, column and read line.
        /// </summary>
        public float RegionId001 { get; set; }
        public float RegionId002 { get; set; }
        public float RegionId003 { get; set; }
        public float RegionId004 { get; set; }
        public float RegionId005 { get; set; }
        public float RegionId006 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            RegionId001 = csvReader.GetFloat("Region_ID001", nLineNumber);
            RegionId002 = csvReader.GetFloat("Region_ID002", nLineNumber);
            RegionId003 = csvReader.GetFloat("Region_ID003", nLineNumber);
            RegionId004 = csvReader.GetFloat("Region_ID004", nLineNumber);
            RegionId005 = csvReader.GetFloat("Region_ID005", nLineNumber);
            RegionId006 = csvReader.GetFloat("Region_ID006", nLineNumber);
        }
    }
}
