/*
 * Holds one row of the disaster table. Read copies each column of the given body line into the
 * matching property, whole numbers through GetInt and fractions through GetFloat. Columns are
 * found by header name, so their order in the file does not matter, but each quoted name must
 * match the header exactly.
 */
namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// Per-disaster figures for one game phase (DisasterStage = GamePhase 1..4). Delays and
    /// lifetime count periods; damage is city health lost per period.
    /// </summary>
    public class DisasterTableStatic : FEBaseStaticModel, IConfigItem
    {
        public int DisasterId { get; set; }
        public int DisasterStage { get; set; }
        public int SpreadDelay { get; set; }
        public int SequenceDelay { get; set; }
        public float IncreaseCarbon { get; set; }
        public int LifeTime { get; set; }
        public int Damage { get; set; }
        public int SpreadRange { get; set; }
        /// <summary>
        /// A per-disaster column, read separately from the world-wide SpreadReduce in
        /// GlobalTableStatic.
        /// </summary>
        public float SpreadReduce { get; set; }
        public float SpreadThreshold { get; set; }

        /// <summary>
        /// Id comes from the base model and is not set here.
        /// </summary>
        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            DisasterId = csvReader.GetInt("Disaster_ID", nLineNumber);
            DisasterStage = csvReader.GetInt("Disaster_Stage", nLineNumber);
            SpreadDelay = csvReader.GetInt("Spread_Delay", nLineNumber);
            SequenceDelay = csvReader.GetInt("Sequence_Delay", nLineNumber);
            IncreaseCarbon = csvReader.GetFloat("Increase_Carbon", nLineNumber);
            LifeTime = csvReader.GetInt("Life_Time", nLineNumber);
            Damage = csvReader.GetInt("Damage", nLineNumber);
            SpreadRange = csvReader.GetInt("Spread_Range", nLineNumber);
            SpreadReduce = csvReader.GetFloat("Spread_Reduce", nLineNumber);
            SpreadThreshold = csvReader.GetFloat("Spread_Threshold", nLineNumber);
        }
    }
}
