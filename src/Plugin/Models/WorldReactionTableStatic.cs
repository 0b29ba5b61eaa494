using System.Collections.Generic;

namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// One world reaction. WorldReactionType is the code a news item names: its hundreds give the kind
    /// (1 COP vote, 2 government action, 3 region requirement, 4 secret and 5 open modification,
    /// 6 shelter, 7 scenario-3 COP), e.g. 203 is a government action in region 3. ModifyAbilities
    /// lists the ability ids it bans or re-prices, separated by "|".
    /// </summary>
    public class WorldReactionTableStatic : FEBaseStaticModel, IConfigItem
    {
        public int WorldReactionType { get; set; }
        public int AffectRegionId { get; set; }
        public int ShelterRegionId { get; set; }
        public int ReduceCarbonRegionId { get; set; }
        public string LocGroupName { get; set; }
        public string LocTitleStart { get; set; }
        public string LocContentStart { get; set; }
        public int PictureStart { get; set; }
        public int HostExpressionStart { get; set; }
        public string LocTitleComplete { get; set; }
        public string LocContentComplete { get; set; }
        public int PictureComplete { get; set; }
        public int HostExpressionComplete { get; set; }
        public string LocTitleCancel { get; set; }
        public string LocContentCancel { get; set; }
        public int PictureCancel { get; set; }
        public int HostExpressionCancel { get; set; }
        public string LocTitleDestroy { get; set; }
        public string LocContentDestroy { get; set; }
        public int PictureDestroy { get; set; }
        public int HostExpressionDestroy { get; set; }
        public float TriggerAwareness { get; set; }
        public float CompleteAwareness { get; set; }
        public float MaxCountdown { get; set; }
        public List<int> ModifyAbilities { get; set; }
        public int BanFlag { get; set; }
        public float CarbonModifier { get; set; }
        public float AwarenessModifier { get; set; }
        public short PriceModifier { get; set; }
        public float PricePercent { get; set; }
        public short ProfitModifier { get; set; }
        public float ProfitPercent { get; set; }
        public int TotalProfitModifier { get; set; }
        public float ReduceRegionCarbonIncrease { get; set; }
        public int ShelterNumber { get; set; }

        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            WorldReactionType = csvReader.GetInt("World_Reaction_Type", nLineNumber);
            AffectRegionId = csvReader.GetInt("Affect_Region_ID", nLineNumber);
            ShelterRegionId = csvReader.GetInt("Shelter_Region_ID", nLineNumber);
            ReduceCarbonRegionId = csvReader.GetInt("Reduce_Carbon_Region_ID", nLineNumber);
            LocGroupName = csvReader.GetString("LOC_GROUP_NAME", nLineNumber);
            LocTitleStart = csvReader.GetString("LOC_TITLE_START", nLineNumber);
            LocContentStart = csvReader.GetString("LOC_CONTENT_START", nLineNumber);
            PictureStart = csvReader.GetInt("Picture_Start", nLineNumber);
            HostExpressionStart = csvReader.GetInt("Host_Expression_Start", nLineNumber);
            LocTitleComplete = csvReader.GetString("LOC_TITLE_COMPLETE", nLineNumber);
            LocContentComplete = csvReader.GetString("LOC_CONTENT_COMPLETE", nLineNumber);
            PictureComplete = csvReader.GetInt("Picture_Complete", nLineNumber);
            HostExpressionComplete = csvReader.GetInt("Host_Expression_Complete", nLineNumber);
            LocTitleCancel = csvReader.GetString("LOC_TITLE_CANCEL", nLineNumber);
            LocContentCancel = csvReader.GetString("LOC_CONTENT_CANCEL", nLineNumber);
            PictureCancel = csvReader.GetInt("Picture_Cancel", nLineNumber);
            HostExpressionCancel = csvReader.GetInt("Host_Expression_Cancel", nLineNumber);
            LocTitleDestroy = csvReader.GetString("LOC_TITLE_DESTROY", nLineNumber);
            LocContentDestroy = csvReader.GetString("LOC_CONTENT_DESTROY", nLineNumber);
            PictureDestroy = csvReader.GetInt("Picture_Destroy", nLineNumber);
            HostExpressionDestroy = csvReader.GetInt("Host_Expression_Destroy", nLineNumber);
            TriggerAwareness = csvReader.GetFloat("Trigger_Awareness", nLineNumber);
            CompleteAwareness = csvReader.GetFloat("Complete_Awareness", nLineNumber);
            MaxCountdown = csvReader.GetFloat("Max_Countdown", nLineNumber);
            ModifyAbilities = csvReader.GetIntList("Modify_Abilities", nLineNumber);
            BanFlag = csvReader.GetInt("Ban_Flag", nLineNumber);
            CarbonModifier = csvReader.GetFloat("Carbon_Modifier", nLineNumber);
            AwarenessModifier = csvReader.GetFloat("Awareness_Modifier", nLineNumber);
            PriceModifier = csvReader.GetWord("Price_Modifier", nLineNumber);
            PricePercent = csvReader.GetFloat("Price_Percent", nLineNumber);
            ProfitModifier = csvReader.GetWord("Profit_Modifier", nLineNumber);
            ProfitPercent = csvReader.GetFloat("Profit_Percent", nLineNumber);
            TotalProfitModifier = csvReader.GetInt("Total_Profit_Modifier", nLineNumber);
            ReduceRegionCarbonIncrease = csvReader.GetFloat("Reduce_Region_Carbon_Increase", nLineNumber);
            ShelterNumber = csvReader.GetInt("Shelter_Number", nLineNumber);
        }
    }
}
