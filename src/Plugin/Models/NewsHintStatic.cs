namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// Text and look of one news item or hint, keyed by the id the news queue carries.
    /// </summary>
    public class NewsHintStatic : FEBaseStaticModel, IConfigItem
    {
        public string LocTitle { get; set; }
        public string LocContent { get; set; }
        public int Picture { get; set; }
        public int PanelStyle { get; set; }
        public int HostExpression { get; set; }
        public int Priority { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            LocTitle = csvReader.GetString("LOC_TITLE", nLineNumber);
            LocContent = csvReader.GetString("LOC_CONTENT", nLineNumber);
            Picture = csvReader.GetInt("Picture", nLineNumber);
            PanelStyle = csvReader.GetInt("Panel_Style", nLineNumber);
            HostExpression = csvReader.GetInt("Host_Expression", nLineNumber);
            Priority = csvReader.GetInt("Priority", nLineNumber);
        }
    }
}
