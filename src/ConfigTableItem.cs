/// <summary>
/// A row of one of the small CSV tables that a ConfigTable reads; ID is its key.
/// </summary>
public abstract class ConfigTableItem
{
    public int ID { get; set; }

    /// <summary>
    /// Reads ID; a subclass reads its own columns after calling this.
    /// </summary>
    public virtual void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        ID = csvReader.GetInt("ID", nLineNumber);
    }
}
