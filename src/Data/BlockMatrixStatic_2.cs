using Assets.Script.Plugin.Models;

namespace Assets.Script.Data
{
    /// <summary>
    /// Neighbours of the blocks of region 2, keyed by block id: B&lt;id&gt; is 1 when block &lt;id&gt;
    /// is a neighbour. Every property whose name starts with B is read as such a flag.
    /// </summary>
    public class BlockMatrixStatic_2 : FEBaseStaticModel, IConfigItem
    {
        public byte B1051 { get; set; }
        public byte B2001 { get; set; }
        public byte B2002 { get; set; }
        public byte B2003 { get; set; }
        public byte B2004 { get; set; }
        public byte B2005 { get; set; }
        public byte B2006 { get; set; }
        public byte B2007 { get; set; }
        public byte B2051 { get; set; }
        public byte B3051 { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            B1051 = csvReader.GetByte("B1051", nLineNumber);
            B2001 = csvReader.GetByte("B2001", nLineNumber);
            B2002 = csvReader.GetByte("B2002", nLineNumber);
            B2003 = csvReader.GetByte("B2003", nLineNumber);
            B2004 = csvReader.GetByte("B2004", nLineNumber);
            B2005 = csvReader.GetByte("B2005", nLineNumber);
            B2006 = csvReader.GetByte("B2006", nLineNumber);
            B2007 = csvReader.GetByte("B2007", nLineNumber);
            B2051 = csvReader.GetByte("B2051", nLineNumber);
            B3051 = csvReader.GetByte("B3051", nLineNumber);
        }
    }
}
