using Assets.Script.Plugin.Models;

namespace Assets.Script.Data
{
    /// <summary>
    /// Neighbours of the blocks of region 4, keyed by block id: B&lt;id&gt; is 1 when block &lt;id&gt;
    /// is a neighbour. Every property whose name starts with B is read as such a flag.
    /// </summary>
    public class BlockMatrixStatic_4 : FEBaseStaticModel, IConfigItem
    {
        public byte B3051 { get; set; }
        public byte B4001 { get; set; }
        public byte B4002 { get; set; }
        public byte B4003 { get; set; }
        public byte B4004 { get; set; }
        public byte B4005 { get; set; }
        public byte B4006 { get; set; }
        public byte B4007 { get; set; }
        public byte B4051 { get; set; }
        public byte B5051 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            B3051 = csvReader.GetByte("B3051", nLineNumber);
            B4001 = csvReader.GetByte("B4001", nLineNumber);
            B4002 = csvReader.GetByte("B4002", nLineNumber);
            B4003 = csvReader.GetByte("B4003", nLineNumber);
            B4004 = csvReader.GetByte("B4004", nLineNumber);
            B4005 = csvReader.GetByte("B4005", nLineNumber);
            B4006 = csvReader.GetByte("B4006", nLineNumber);
            B4007 = csvReader.GetByte("B4007", nLineNumber);
            B4051 = csvReader.GetByte("B4051", nLineNumber);
            B5051 = csvReader.GetByte("B5051", nLineNumber);
        }
    }
}
