namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// Out-of-block spread, keyed by disaster type id: per landscape of a neighbour block, the
    /// disaster type id it spreads as (0 none). Read by reflection with the landscape name as
    /// property name, so every landscape type needs its property.
    /// </summary>
    public class DisasterSequenceStatic : FEBaseStaticModel, IConfigItem
    {
        public int City { get; set; }
        public int Mountain { get; set; }
        public int River { get; set; }
        public int Forest { get; set; }
        public int Crops { get; set; }
        public int Barren { get; set; }
        public int Desert { get; set; }
        public int Sea { get; set; }
        public int Ice { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            City = csvReader.GetInt("City", nLineNumber);
            Mountain = csvReader.GetInt("Mountain", nLineNumber);
            River = csvReader.GetInt("River", nLineNumber);
            Forest = csvReader.GetInt("Forest", nLineNumber);
            Crops = csvReader.GetInt("Crops", nLineNumber);
            Barren = csvReader.GetInt("Barren", nLineNumber);
            Desert = csvReader.GetInt("Desert", nLineNumber);
            Sea = csvReader.GetInt("Sea", nLineNumber);
            Ice = csvReader.GetInt("Ice", nLineNumber);
        }
    }
}
