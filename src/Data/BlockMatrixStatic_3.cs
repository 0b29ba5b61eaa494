using Assets.Script.Plugin.Models;

namespace Assets.Script.Data
{
    /// <summary>
    /// Neighbours of the blocks of region 3, keyed by block id: B&lt;id&gt; is 1 when block &lt;id&gt;
    /// is a neighbour. Every property whose name starts with B is read as such a flag.
    /// </summary>
    public class BlockMatrixStatic_3 : FEBaseStaticModel, IConfigItem
    {
        public byte B2051 { get; set; }
        public byte B3001 { get; set; }
        public byte B3002 { get; set; }
        public byte B3003 { get; set; }
        public byte B3004 { get; set; }
        public byte B3051 { get; set; }
        public byte B4051 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            B2051 = csvReader.GetByte("B2051", nLineNumber);
            B3001 = csvReader.GetByte("B3001", nLineNumber);
            B3002 = csvReader.GetByte("B3002", nLineNumber);
            B3003 = csvReader.GetByte("B3003", nLineNumber);
            B3004 = csvReader.GetByte("B3004", nLineNumber);
            B3051 = csvReader.GetByte("B3051", nLineNumber);
            B4051 = csvReader.GetByte("B4051", nLineNumber);
        }
    }
}
