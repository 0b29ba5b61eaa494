namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// An objective of scenario 6, in table order: be in the target region (0: anywhere) after
    /// at least this many explorations in all.
    /// </summary>
    public class ObjectiveStatic : FEBaseStaticModel, IConfigItem
    {
        public string LocObj { get; set; }
        public int TargetRegion { get; set; }
        public int ExploreCount { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            LocObj = csvReader.GetString("LOC_OBJ", nLineNumber);
            TargetRegion = csvReader.GetInt("Target_Region", nLineNumber);
            ExploreCount = csvReader.GetInt("Explore_Count", nLineNumber);
        }
    }
}
