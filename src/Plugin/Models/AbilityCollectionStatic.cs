/*
 * Holds one row of ability collection config. Read fills each property from the CSV column of the
 * same underscore-separated name at one body line. It uses GetInt for int properties and GetFloat
 * for float properties. The class extends FEBaseStaticModel and implements IConfigItem.
 */
namespace Assets.Script.Plugin.Models
{
    public class AbilityCollectionStatic : FEBaseStaticModel, IConfigItem
    {
        /// <summary>
        /// A property's type decides which reader call Read uses for it. Changing a type here means
        /// changing the matching Get call in Read.
        /// </summary>
        public int SkillType { get; set; }

        public int BelongRegion { get; set; }

        public int ImportRegion { get; set; }

        public float PollutionIncrease { get; set; }

        public float PopulationPollutionModifier { get; set; }

        public float PollutionExport { get; set; }

        public float PollutionExportBonus { get; set; }

        public float AwarenessOneTurn { get; set; }

        public float AwarenessTotal { get; set; }

        public float ProfitOneTurn { get; set; }

        public float ProfitTotal { get; set; }

        public float LeoReduce { get; set; }

        public int Cost { get; set; }
        //Affect_Link
        public int AffectLink { get; set; }

        /// <summary>
        /// The Show values are read from their own columns, and Read does not compute them from the
        /// one-turn or total values above.
        /// </summary>
        public float ProfitShow { get; set; }

        public float CarbonShow { get; set; }

        public float AwarenessShow { get; set; }

        public float DisasterModify { get; set; }

        /// <summary>
        /// ComboSkill and ComboProfit are ints while ComboCarbon is a float, matching the GetInt
        /// and GetFloat calls in Read.
        /// </summary>
        public int ComboSkill { get; set; }

        public int ComboProfit { get; set; }

        public float ComboCarbon { get; set; }

        public int StopAwarenessTurn { get; set; }

        public float ReduceDisasterAwareness { get; set; }

        public float ResearchReduce { get; set; }

        public float ShelterModify { get; set; }

        /// <summary>
        /// These follower and slowdown ints are declared here but read at the end of Read. Each
        /// assignment goes to its own property, so the order does not change the result.
        /// </summary>
        public int EnableCarbonFollower { get; set; }

        public int EnableAwarenessFollower { get; set; }

        public int EnableCCSFollower { get; set; }

        public int EnableSpecialFollower { get; set; }

        public int SlowdownLeo { get; set; }

        public int SlowdownFollower { get; set; }

        public int AffectDisasterType { get; set; }

        public int UnlockBlockGroup { get; set; }

        public float TriggerChanceUp { get; set; }

        public float SpreadInRegion { get; set; }

        public float IncreaseDamage { get; set; }

        public int IncreaseDuration { get; set; }

        public int IncreaseSpreadRange { get; set; }

        public float IncreaseCarbon { get; set; }

        public float ReduceAwareness { get; set; }

        public int UnlockReturnToken { get; set; }

        public float ReduceCcsProgression { get; set; }

        public float ReduceWarThreshold { get; set; }

        public int UnlockAutoWar { get; set; }

        public float DamageShow { get; set; }

        public float SpreadShow { get; set; }

        /// <summary>
        /// Overwrites every property listed here from row nLineNumber. The column names are the
        /// literal strings below, which do not always match the property names in case.
        /// </summary>
        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            SkillType = csvReader.GetInt("Skill_Type", nLineNumber);

            BelongRegion = csvReader.GetInt("Belong_Region", nLineNumber);

            ImportRegion = csvReader.GetInt("Import_Region", nLineNumber);

            PollutionIncrease = csvReader.GetFloat("Pollution_Increase", nLineNumber);

            PopulationPollutionModifier = csvReader.GetFloat("Population_Pollution_Modifier", nLineNumber);

            PollutionExport = csvReader.GetFloat("Pollution_Export", nLineNumber);

            PollutionExportBonus = csvReader.GetFloat("Pollution_Export_Bonus", nLineNumber);

            AwarenessOneTurn = csvReader.GetFloat("Awareness_One_Turn", nLineNumber);

            AwarenessTotal = csvReader.GetFloat("Awareness_Total", nLineNumber);

            ProfitOneTurn = csvReader.GetFloat("Profit_One_Turn", nLineNumber);

            ProfitTotal = csvReader.GetFloat("Profit_Total", nLineNumber);

            LeoReduce = csvReader.GetFloat("Leo_Reduce", nLineNumber);

            Cost = csvReader.GetInt("Cost", nLineNumber);

            AffectLink = csvReader.GetInt("Affect_Link", nLineNumber);

            ProfitShow = csvReader.GetFloat("Profit_Show", nLineNumber);

            CarbonShow = csvReader.GetFloat("Carbon_Show", nLineNumber);

            AwarenessShow = csvReader.GetFloat("Awareness_Show", nLineNumber);
            //Disaster_Modify	
            DisasterModify = csvReader.GetFloat("Disaster_Modify", nLineNumber);

            ComboSkill = csvReader.GetInt("Combo_Skill", nLineNumber);
            ComboProfit = csvReader.GetInt("Combo_Profit", nLineNumber);

            ComboCarbon = csvReader.GetFloat("Combo_Carbon", nLineNumber);

            StopAwarenessTurn = csvReader.GetInt("Stop_Awareness_Turn", nLineNumber);

            ReduceDisasterAwareness = csvReader.GetFloat("Reduce_Disaster_Awareness", nLineNumber);

            ResearchReduce = csvReader.GetFloat("Research_Reduce", nLineNumber);

            ShelterModify = csvReader.GetFloat("Shelter_Modify", nLineNumber);

            Cost = csvReader.GetInt("Cost", nLineNumber);

            AffectDisasterType = csvReader.GetInt("Affect_Disaster_Type", nLineNumber);
            UnlockBlockGroup = csvReader.GetInt("Unlock_Block_Group", nLineNumber);

            TriggerChanceUp = csvReader.GetFloat("Trigger_Chance_Up", nLineNumber);

            SpreadInRegion = csvReader.GetFloat("Spread_In_Region", nLineNumber);

            IncreaseDamage = csvReader.GetFloat("Increase_Damage", nLineNumber);

            IncreaseDuration = csvReader.GetInt("Increase_Duration", nLineNumber);

            IncreaseSpreadRange = csvReader.GetInt("Increase_Spread_Range", nLineNumber);

            IncreaseCarbon = csvReader.GetFloat("Increase_Carbon", nLineNumber);

            ReduceAwareness = csvReader.GetFloat("Reduce_Awareness", nLineNumber);

            UnlockReturnToken = csvReader.GetInt("Unlock_Return_Token", nLineNumber);

            // The column is "Reduce_CCS_Progression" in upper case, unlike the property name, so
            // search for this spelling when renaming a column.
            ReduceCcsProgression = csvReader.GetFloat("Reduce_CCS_Progression", nLineNumber);

            ReduceWarThreshold = csvReader.GetFloat("Reduce_War_Threshold", nLineNumber);

            UnlockAutoWar = csvReader.GetInt("Unlock_Auto_War", nLineNumber);

            DamageShow = csvReader.GetFloat("Damage_Show", nLineNumber);

            SpreadShow = csvReader.GetFloat("Spread_Show", nLineNumber);

            // Each flag-style value is read as an int, with no conversion to bool.
            EnableCarbonFollower = csvReader.GetInt("Enable_Carbon_Follower", nLineNumber);

            EnableAwarenessFollower = csvReader.GetInt("Enable_Awareness_Follower", nLineNumber);

            EnableCCSFollower = csvReader.GetInt("Enable_CCS_Follower", nLineNumber);

            EnableSpecialFollower = csvReader.GetInt("Enable_Special_Follower", nLineNumber);

            SlowdownLeo = csvReader.GetInt("Slowdown_Leo", nLineNumber);

            SlowdownFollower = csvReader.GetInt("Slowdown_Follower", nLineNumber);
        }
    }
}
