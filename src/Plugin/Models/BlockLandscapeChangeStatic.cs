namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// Ice lost by an ice block when a disaster strikes it in a game phase; the melt share is
    /// |Ice| divided by the block's own Ice weight.
    /// </summary>
    public class BlockLandscapeChangeStatic : FEBaseStaticModel, IConfigItem
    {
        public int DisasterId { get; set; }
        public int GameStage { get; set; }
        public float Ice { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            DisasterId = csvReader.GetInt("Disaster_ID", nLineNumber);
            GameStage = csvReader.GetInt("Game_Stage", nLineNumber);
            Ice = csvReader.GetFloat("Ice", nLineNumber);
        }
    }
}
