/// <summary>
/// One shop product: the store product id, the red planets it gives (as text) and its picture
/// under UI_Image/Page_IAP.
/// </summary>
public class RedPlanetShopItem : ConfigTableItem
{
    public string Red_Planet_Product_ID { get; set; }

    public string Red_Planet_Number { get; set; }

    public string Picture { get; set; }

    public override void Read(CsvReaderAdapter csvReader, int nLineNumber)
    {
        base.Read(csvReader, nLineNumber);
        Red_Planet_Product_ID = csvReader.GetString("Red_Planet_Product_ID", nLineNumber);
        Red_Planet_Number = csvReader.GetString("Red_Planet_Number", nLineNumber);
        Picture = csvReader.GetString("Picture", nLineNumber);
    }
}
