/*
 * Holds the UI data for one ability. Read fills localization text columns, a label id, a UI
 * position, three prerequisite ids, three direct-export ids and an icon id from one CSV body line.
 * The class extends FEBaseStaticModel and implements IConfigItem.
 */
using System.Text;

namespace Assets.Script.Plugin.Models
{
    public class AbilityUIStatic : FEBaseStaticModel, IConfigItem
    {
        /// <summary>
        /// The LOC_ columns are stored as read, and no localization lookup happens here.
        /// </summary>
        public string LocName { get; set; }

        public string LocExplain { get; set; }

        public string LocDescription { get; set; }

        public int LabelId { get; set; }

        public int UiPosition { get; set; }

        public int PreRequestAbilityId01 { get; set; }

        public int PreRequestAbilityId02 { get; set; }

        public int PreRequestAbilityId03 { get; set; }

        public int DirectExportId01 { get; set; }

        public int DirectExportId02 { get; set; }

        public int DirectExportId03 { get; set; }

        public int Icon { get; set; }

        /// <summary>
        /// Every property is overwritten from row nLineNumber, using GetString for the three LOC_
        /// columns and GetInt for the rest.
        /// </summary>
        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            LocName = csvReader.GetString("LOC_NAME", nLineNumber);

            LocExplain = csvReader.GetString("LOC_EXPLAIN", nLineNumber);

            LocDescription = csvReader.GetString("LOC_DESCRIPTION", nLineNumber);

            LabelId = csvReader.GetInt("Label_ID", nLineNumber);

            UiPosition = csvReader.GetInt("UI_Position", nLineNumber);

            // The three prerequisite slots map to numbered columns one to one. Adding a slot needs
            // both a new property and a new read line.
            PreRequestAbilityId01 = csvReader.GetInt("Pre_Request_Ability_ID_01", nLineNumber);

            PreRequestAbilityId02 = csvReader.GetInt("Pre_Request_Ability_ID_02", nLineNumber);

            PreRequestAbilityId03 = csvReader.GetInt("Pre_Request_Ability_ID_03", nLineNumber);

            DirectExportId01 = csvReader.GetInt("Direct_Export_ID_01", nLineNumber);

            DirectExportId02 = csvReader.GetInt("Direct_Export_ID_02", nLineNumber);

            DirectExportId03 = csvReader.GetInt("Direct_Export_ID_03", nLineNumber);

            Icon = csvReader.GetInt("Icon", nLineNumber);
        }
    }
}
