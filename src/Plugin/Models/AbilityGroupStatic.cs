/*
 * Holds one row of ability group config. Read fills four properties from CSV columns at one body
 * line, and ContainAbility stays as unparsed text.
 */
using System;
using System.Text;

namespace Assets.Script.Plugin.Models
{
    public class AbilityGroupStatic : FEBaseStaticModel, IConfigItem
    {
        public String ContainAbility { get; set; }

        public String LocGroupName { get; set; }

        public int BelongRegionId { get; set; }

        public short IsSound { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            ContainAbility = csvReader.GetString("Contain_Ability", nLineNumber);

            LocGroupName = csvReader.GetString("LOC_GROUP_NAME", nLineNumber);

            BelongRegionId = csvReader.GetInt("Belong_Region_ID", nLineNumber);

            // GetWord gives a short, matching IsSound's type.
            IsSound = csvReader.GetWord("Is_Sound", nLineNumber);
        }
    }
}
