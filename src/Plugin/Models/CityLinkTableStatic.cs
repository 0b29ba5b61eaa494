namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// One directed link between two cities, along which city disasters spread.
    /// </summary>
    public class CityLinkTableStatic : FEBaseStaticModel, IConfigItem
    {
        public int CityId { get; set; }
        public int LinkCityId { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            CityId = csvReader.GetInt("City_ID", nLineNumber);
            LinkCityId = csvReader.GetInt("Link_City_ID", nLineNumber);
        }
    }
}
