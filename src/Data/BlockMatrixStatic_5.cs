using Assets.Script.Plugin.Models;

namespace Assets.Script.Data
{
    /// <summary>
    /// Neighbours of the blocks of region 5, keyed by block id: B&lt;id&gt; is 1 when block &lt;id&gt;
    /// is a neighbour. Every property whose name starts with B is read as such a flag.
    /// </summary>
    public class BlockMatrixStatic_5 : FEBaseStaticModel, IConfigItem
    {
        public byte B4051 { get; set; }
        public byte B5001 { get; set; }
        public byte B5002 { get; set; }
        public byte B5003 { get; set; }
        public byte B5004 { get; set; }
        public byte B5005 { get; set; }
        public byte B5006 { get; set; }
        public byte B5007 { get; set; }
        public byte B5008 { get; set; }
        public byte B5009 { get; set; }
        public byte B5051 { get; set; }
        public byte B6051 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            B4051 = csvReader.GetByte("B4051", nLineNumber);
            B5001 = csvReader.GetByte("B5001", nLineNumber);
            B5002 = csvReader.GetByte("B5002", nLineNumber);
            B5003 = csvReader.GetByte("B5003", nLineNumber);
            B5004 = csvReader.GetByte("B5004", nLineNumber);
            B5005 = csvReader.GetByte("B5005", nLineNumber);
            B5006 = csvReader.GetByte("B5006", nLineNumber);
            B5007 = csvReader.GetByte("B5007", nLineNumber);
            B5008 = csvReader.GetByte("B5008", nLineNumber);
            B5009 = csvReader.GetByte("B5009", nLineNumber);
            B5051 = csvReader.GetByte("B5051", nLineNumber);
            B6051 = csvReader.GetByte("B6051", nLineNumber);
        }
    }
}
