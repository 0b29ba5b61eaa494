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
        public byte B3005 { get; set; }
        public byte B3006 { get; set; }
        public byte B3007 { get; set; }
        public byte B3008 { get; set; }
        public byte B3009 { get; set; }
        public byte B3010 { get; set; }
        public byte B3051 { get; set; }
        public byte B4051 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            B2051 = csvReader.GetByte("B2051", nLineNumber);
            B3001 = csvReader.GetByte("B3001", nLineNumber);
            B3002 = csvReader.GetByte("B3002", nLineNumber);
            B3003 = csvReader.GetByte("B3003", nLineNumber);
            B3004 = csvReader.GetByte("B3004", nLineNumber);
            B3005 = csvReader.GetByte("B3005", nLineNumber);
            B3006 = csvReader.GetByte("B3006", nLineNumber);
            B3007 = csvReader.GetByte("B3007", nLineNumber);
            B3008 = csvReader.GetByte("B3008", nLineNumber);
            B3009 = csvReader.GetByte("B3009", nLineNumber);
            B3010 = csvReader.GetByte("B3010", nLineNumber);
            B3051 = csvReader.GetByte("B3051", nLineNumber);
            B4051 = csvReader.GetByte("B4051", nLineNumber);
        }
    }
}
