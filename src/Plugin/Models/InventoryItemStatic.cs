namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// An item of scenario 6, found by exploring: it adds to one resource when found, and while
    /// held it can cut that resource's costs and raise its maximum.
    /// </summary>
    public class InventoryItemStatic : FEBaseStaticModel, IConfigItem
    {
        public string LocName { get; set; }
        /// <summary>
        /// The ELogicResType it acts on.
        /// </summary>
        public int ResType { get; set; }
        public int ResValue { get; set; }
        /// <summary>
        /// Share cut from the resource's costs, 0.2 is 20%.
        /// </summary>
        public float ReducePercent { get; set; }
        public float MaxIncrease { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            LocName = csvReader.GetString("LOC_NAME", nLineNumber);
            ResType = csvReader.GetInt("Res_Type", nLineNumber);
            ResValue = csvReader.GetInt("Res_Value", nLineNumber);
            ReducePercent = csvReader.GetFloat("Reduce_Percent", nLineNumber);
            MaxIncrease = csvReader.GetFloat("Max_Increase", nLineNumber);
        }
    }
}
