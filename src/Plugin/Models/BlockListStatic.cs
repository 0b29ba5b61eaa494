namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// One globe block, keyed by block id (region digit plus a 3-digit number, e.g. 2005): its city,
    /// coast and famine links, and a 0..1 weight per landscape type (Sea 0 means land, Ice above 0
    /// makes an ice block).
    /// </summary>
    public class BlockListStatic : FEBaseStaticModel, IConfigItem
    {
        public int CityId { get; set; }
        public bool Coastal { get; set; }
        /// <summary>Id of the city block this crop block feeds; 0 for none.</summary>
        public int FamineSource { get; set; }
        public int IsKeyblock { get; set; }
        public float City { get; set; }
        public float Mountain { get; set; }
        public float River { get; set; }
        public float Forest { get; set; }
        public float Crops { get; set; }
        public float Barren { get; set; }
        public float Desert { get; set; }
        public float Sea { get; set; }
        public float Ice { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            CityId = csvReader.GetInt("City_ID", nLineNumber);
            Coastal = csvReader.GetBool("Coastal", nLineNumber);
            FamineSource = csvReader.GetInt("Famine_Source", nLineNumber);
            IsKeyblock = csvReader.GetInt("Is_Keyblock", nLineNumber);
            City = csvReader.GetFloat("City", nLineNumber);
            Mountain = csvReader.GetFloat("Mountain", nLineNumber);
            River = csvReader.GetFloat("River", nLineNumber);
            Forest = csvReader.GetFloat("Forest", nLineNumber);
            Crops = csvReader.GetFloat("Crops", nLineNumber);
            Barren = csvReader.GetFloat("Barren", nLineNumber);
            Desert = csvReader.GetFloat("Desert", nLineNumber);
            Sea = csvReader.GetFloat("Sea", nLineNumber);
            Ice = csvReader.GetFloat("Ice", nLineNumber);
        }
    }
}
