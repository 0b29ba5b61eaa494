/*
 * Holds the single row of world-wide tuning values. Read copies every column of the given line
 * into its property in one pass, using GetInt where the property is int and GetFloat where it is
 * float. It stores each value as read, with no range check and no derived value. Columns are
 * looked up by header name, so the order of the reads does not matter.
 */
namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// World-wide tuning, one row (id 0, WorldManager.GlobalTableReadLine): disaster chains, climate
    /// (degrees, carbon and the carbon each degree of warming absorbs per period), research, Leo and
    /// his followers, scenario-2 income, shelters and news timing. Times count periods.
    /// </summary>
    public class GlobalTableStatic : FEBaseStaticModel, IConfigItem
    {
        /// <summary>
        /// The bounds of one random range come from two separate columns; Read does not compare or
        /// swap them, so only the table decides which one is smaller.
        /// </summary>
        public float SequenceRandomMin { get; set; }
        public float SequenceRandomMax { get; set; }
        public float ScaleIncrease { get; set; }
        public float DamageIncrease { get; set; }
        public float SpreadReduce { get; set; }
        /// <summary>
        /// HotcycloneDelay is an int read with GetInt, while the cooldown below is a float. Each
        /// property's type must stay in step with its getter, since a GetFloat result cannot be
        /// assigned to an int property without a cast.
        /// </summary>
        public int HotcycloneDelay { get; set; }
        /// <summary>
        /// The property spelling follows the column spelling, but only the string in Read has to
        /// match the CSV header. Renaming the property alone is harmless, while editing the string
        /// means the header has to change with it, as for Initial_Tempature and Max_Tempature.
        /// </summary>
        public float DisatserCooldown { get; set; }
        /// <summary>
        /// These temperature values, from the starting values through the phase-named ones to the
        /// two ceilings, are stored independently; Read does not order them or check one against
        /// another.
        /// </summary>
        public float InitialTempature { get; set; }
        public float InitialPlusTemperature { get; set; }
        public float Phase1Temperature { get; set; }
        public float Phase2Temperature { get; set; }
        public float MaxTempature { get; set; }
        public float DisplayMaxTemperature { get; set; }
        public float MaxCarbonAmount { get; set; }
        /// <summary>
        /// Per-phase values come as three named properties per quantity, P1 to P3, not as an
        /// indexed collection. Code that picks a value by phase number must map that number to the
        /// property, and a further phase needs new properties, columns and reads.
        /// </summary>
        public float P1TemperatureMaintainValue { get; set; }
        public float P2TemperatureMaintainValue { get; set; }
        public float P3TemperatureMaintainValue { get; set; }
        public int PopulationIconValue { get; set; }
        /// <summary>
        /// BioccsFullBudget is a float and InitialBioccs an int, so they come from different
        /// getters, and arithmetic that mixes them is done in float.
        /// </summary>
        public float BioccsFullBudget { get; set; }
        public int InitialBioccs { get; set; }
        public float PerBudgetResearchAwareness { get; set; }
        public float P1PerBudgetModify { get; set; }
        public float P2PerBudgetModify { get; set; }
        public float P3PerBudgetModify { get; set; }
        public float ChartMaxResearchModify { get; set; }
        public float MaxLab { get; set; }
        /// <summary>
        /// The Leo values follow the same P1 to P3 pattern for carbon and for awareness, with two
        /// float UI values read after them.
        /// </summary>
        public float LeoDecreaseCarbonP1 { get; set; }
        public float LeoDecreaseCarbonP2 { get; set; }
        public float LeoDecreaseCarbonP3 { get; set; }
        public float LeoIncreaseResearchAwarenessP1 { get; set; }
        public float LeoIncreaseResearchAwarenessP2 { get; set; }
        public float LeoIncreaseResearchAwarenessP3 { get; set; }
        public float LeoCarbonUiShow { get; set; }
        public float LeoAwarenessUiShow { get; set; }
        public float CarbonRecoverSpeed { get; set; }
        /// <summary>
        /// Each follower kind (Carbon, Awareness, CCS, Special) has a float strength in this block
        /// and an int price in the next, matched by name prefix. Adding a kind needs a property and
        /// a read line in both blocks.
        /// </summary>
        public float CarbonFollowerStrength { get; set; }
        public float AwarenessFollowerStrength { get; set; }
        public float CCSFollowerStrength { get; set; }
        public float SpecialFollowerStrength { get; set; }
        public int CarbonFollowerPrice { get; set; }
        public int AwarenessFollowerPrice { get; set; }
        public int CCSFollowerPrice { get; set; }
        public int SpecialFollowerPrice { get; set; }
        /// <summary>
        /// The three Enter columns, one per phase from P2 to P4, are floats like the currency per
        /// degree that comes before them.
        /// </summary>
        public float CurrencyPerDegree { get; set; }
        public float EnterP2Currency { get; set; }
        public float EnterP3Currency { get; set; }
        public float EnterP4Currency { get; set; }
        /// <summary>
        /// Timing values in this block are floats, except SmallNewsMinInterval and
        /// CO2BubbleInterval, which are ints like HotcycloneDelay above.
        /// </summary>
        public float ShelterBuildTime { get; set; }
        public float SmallNewsLifetime { get; set; }
        public int SmallNewsMinInterval { get; set; }
        /// <summary>
        /// Every CO2_Bubble_Interval periods each living city that emits carbon makes a CO2 bubble of
        /// CO2_Bubble_Token disaster tokens, raised by the equipped bubble increase (SourceNode).
        /// </summary>
        public int CO2BubbleInterval { get; set; }
        /// <summary>
        /// A whole token count read with GetInt.
        /// </summary>
        public int CO2BubbleToken { get; set; }

        /// <summary>
        /// Each property is assigned only from its own column. No value depends on another, so the
        /// order of these lines can change freely, and Id is inherited and not set here.
        /// </summary>
        public void Read(CsvReaderAdapter csvReader, int nLineNumber)
        {
            SequenceRandomMin = csvReader.GetFloat("Sequence_Random_Min", nLineNumber);
            SequenceRandomMax = csvReader.GetFloat("Sequence_Random_Max", nLineNumber);
            ScaleIncrease = csvReader.GetFloat("Scale_Increase", nLineNumber);
            DamageIncrease = csvReader.GetFloat("Damage_Increase", nLineNumber);
            SpreadReduce = csvReader.GetFloat("Spread_Reduce", nLineNumber);
            HotcycloneDelay = csvReader.GetInt("Hotcyclone_Delay", nLineNumber);
            DisatserCooldown = csvReader.GetFloat("Disatser_Cooldown", nLineNumber);
            InitialTempature = csvReader.GetFloat("Initial_Tempature", nLineNumber);
            InitialPlusTemperature = csvReader.GetFloat("Initial_Plus_Temperature", nLineNumber);
            Phase1Temperature = csvReader.GetFloat("Phase1_Temperature", nLineNumber);
            Phase2Temperature = csvReader.GetFloat("Phase2_Temperature", nLineNumber);
            MaxTempature = csvReader.GetFloat("Max_Tempature", nLineNumber);
            DisplayMaxTemperature = csvReader.GetFloat("Display_Max_Temperature", nLineNumber);
            MaxCarbonAmount = csvReader.GetFloat("Max_Carbon_Amount", nLineNumber);
            P1TemperatureMaintainValue = csvReader.GetFloat("P1_Temperature_Maintain_Value", nLineNumber);
            P2TemperatureMaintainValue = csvReader.GetFloat("P2_Temperature_Maintain_Value", nLineNumber);
            P3TemperatureMaintainValue = csvReader.GetFloat("P3_Temperature_Maintain_Value", nLineNumber);
            PopulationIconValue = csvReader.GetInt("Population_Icon_Value", nLineNumber);
            BioccsFullBudget = csvReader.GetFloat("Bioccs_Full_Budget", nLineNumber);
            InitialBioccs = csvReader.GetInt("Initial_Bioccs", nLineNumber);
            PerBudgetResearchAwareness = csvReader.GetFloat("Per_Budget_Research_Awareness", nLineNumber);
            P1PerBudgetModify = csvReader.GetFloat("P1_Per_Budget_Modify", nLineNumber);
            P2PerBudgetModify = csvReader.GetFloat("P2_Per_Budget_Modify", nLineNumber);
            P3PerBudgetModify = csvReader.GetFloat("P3_Per_Budget_Modify", nLineNumber);
            ChartMaxResearchModify = csvReader.GetFloat("Chart_Max_Research_Modify", nLineNumber);
            MaxLab = csvReader.GetFloat("Max_Lab", nLineNumber);
            LeoDecreaseCarbonP1 = csvReader.GetFloat("Leo_Decrease_Carbon_P1", nLineNumber);
            LeoDecreaseCarbonP2 = csvReader.GetFloat("Leo_Decrease_Carbon_P2", nLineNumber);
            LeoDecreaseCarbonP3 = csvReader.GetFloat("Leo_Decrease_Carbon_P3", nLineNumber);
            LeoIncreaseResearchAwarenessP1 = csvReader.GetFloat("Leo_Increase_Research_Awareness_P1", nLineNumber);
            LeoIncreaseResearchAwarenessP2 = csvReader.GetFloat("Leo_Increase_Research_Awareness_P2", nLineNumber);
            LeoIncreaseResearchAwarenessP3 = csvReader.GetFloat("Leo_Increase_Research_Awareness_P3", nLineNumber);
            LeoCarbonUiShow = csvReader.GetFloat("Leo_Carbon_Ui_Show", nLineNumber);
            LeoAwarenessUiShow = csvReader.GetFloat("Leo_Awareness_Ui_Show", nLineNumber);
            CarbonRecoverSpeed = csvReader.GetFloat("Carbon_Recover_Speed", nLineNumber);
            CarbonFollowerStrength = csvReader.GetFloat("Carbon_Follower_Strength", nLineNumber);
            AwarenessFollowerStrength = csvReader.GetFloat("Awareness_Follower_Strength", nLineNumber);
            CCSFollowerStrength = csvReader.GetFloat("CCS_Follower_Strength", nLineNumber);
            SpecialFollowerStrength = csvReader.GetFloat("Special_Follower_Strength", nLineNumber);
            CarbonFollowerPrice = csvReader.GetInt("Carbon_Follower_Price", nLineNumber);
            AwarenessFollowerPrice = csvReader.GetInt("Awareness_Follower_Price", nLineNumber);
            CCSFollowerPrice = csvReader.GetInt("CCS_Follower_Price", nLineNumber);
            SpecialFollowerPrice = csvReader.GetInt("Special_Follower_Price", nLineNumber);
            CurrencyPerDegree = csvReader.GetFloat("Currency_Per_Degree", nLineNumber);
            EnterP2Currency = csvReader.GetFloat("Enter_P2_Currency", nLineNumber);
            EnterP3Currency = csvReader.GetFloat("Enter_P3_Currency", nLineNumber);
            EnterP4Currency = csvReader.GetFloat("Enter_P4_Currency", nLineNumber);
            ShelterBuildTime = csvReader.GetFloat("Shelter_Build_Time", nLineNumber);
            SmallNewsLifetime = csvReader.GetFloat("Small_News_Lifetime", nLineNumber);
            SmallNewsMinInterval = csvReader.GetInt("Small_News_Min_Interval", nLineNumber);
            CO2BubbleInterval = csvReader.GetInt("CO2_Bubble_Interval", nLineNumber);
            CO2BubbleToken = csvReader.GetInt("CO2_Bubble_Token", nLineNumber);
        }
    }
}
