using Assets.Script.Plugin.Models;

namespace Assets.Script.Data
{
    /// <summary>
    /// Neighbours of the blocks of region 6, keyed by block id: B&lt;id&gt; is 1 when block &lt;id&gt;
    /// is a neighbour. Every property whose name starts with B is read as such a flag.
    /// </summary>
    public class BlockMatrixStatic_6 : FEBaseStaticModel, IConfigItem
    {
        public byte B1051 { get; set; }
        public byte B5051 { get; set; }
        public byte B6001 { get; set; }
        public byte B6002 { get; set; }
        public byte B6003 { get; set; }
        public byte B6004 { get; set; }
        public byte B6005 { get; set; }
        public byte B6051 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            B1051 = csvReader.GetByte("B1051", nLineNumber);
            B5051 = csvReader.GetByte("B5051", nLineNumber);
            B6001 = csvReader.GetByte("B6001", nLineNumber);
            B6002 = csvReader.GetByte("B6002", nLineNumber);
            B6003 = csvReader.GetByte("B6003", nLineNumber);
            B6004 = csvReader.GetByte("B6004", nLineNumber);
            B6005 = csvReader.GetByte("B6005", nLineNumber);
            B6051 = csvReader.GetByte("B6051", nLineNumber);
        }
    }
}
