namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// One city, keyed by city id (region id * 100 + number, e.g. 301): its region and block, its
    /// starting population (health points) and carbon output per period.
    /// </summary>
    public class RegionCityStatic : FEBaseStaticModel, IConfigItem
    {
        public int BelongRegion { get; set; }
        public int BelongBlock { get; set; }
        public int Population { get; set; }
        public float CarbonGrowthPreturn { get; set; }
        /// <summary>Carbon output per period the city reaches at most; scales the emission charts.</summary>
        public float FinalPollution { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            BelongRegion = csvReader.GetInt("Belong_Region", nLineNumber);
            BelongBlock = csvReader.GetInt("Belong_Block", nLineNumber);
            Population = csvReader.GetInt("Population", nLineNumber);
            CarbonGrowthPreturn = csvReader.GetFloat("Carbon_Growth_Preturn", nLineNumber);
            FinalPollution = csvReader.GetFloat("Final_Pollution", nLineNumber);
        }
    }
}
