using Assets.Script.Plugin.Models;

namespace Assets.Script.Data
{
    /// <summary>
    /// Neighbours of the blocks of region 1, keyed by block id: B&lt;id&gt; is 1 when block &lt;id&gt;
    /// is a neighbour. Every property whose name starts with B is read as such a flag.
    /// </summary>
    public class BlockMatrixStatic_1 : FEBaseStaticModel, IConfigItem
    {
        public byte B1001 { get; set; }
        public byte B1002 { get; set; }
        public byte B1003 { get; set; }
        public byte B1004 { get; set; }
        public byte B1005 { get; set; }
        public byte B1006 { get; set; }
        public byte B1007 { get; set; }
        public byte B1051 { get; set; }
        public byte B2051 { get; set; }
        public byte B6051 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            B1001 = csvReader.GetByte("B1001", nLineNumber);
            B1002 = csvReader.GetByte("B1002", nLineNumber);
            B1003 = csvReader.GetByte("B1003", nLineNumber);
            B1004 = csvReader.GetByte("B1004", nLineNumber);
            B1005 = csvReader.GetByte("B1005", nLineNumber);
            B1006 = csvReader.GetByte("B1006", nLineNumber);
            B1007 = csvReader.GetByte("B1007", nLineNumber);
            B1051 = csvReader.GetByte("B1051", nLineNumber);
            B2051 = csvReader.GetByte("B2051", nLineNumber);
            B6051 = csvReader.GetByte("B6051", nLineNumber);
        }
    }
}
