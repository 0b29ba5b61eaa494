namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// A table row that fills itself from one body line of its CSV table.
    /// </summary>
    public interface IConfigItem
    {
        void Read(CsvReaderAdapter csvReader, int nLineNumber);
    }
}
