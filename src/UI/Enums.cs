namespace Assets.Script.UI
{
    /// <summary>
    /// Panel kinds the UI managers show, get and destroy.
    /// </summary>
    public enum UIPanelType
    {
        Loading_Page,
        Start_Menu,
        PopUp_Scenario_Select,
        PopUp_Difficulty,
        DisasterPowerSelect,
        Skill_Map,
        RedPlanetShop,
        User_Manual,
        SocialShare,
        AskQuit,
        AskQuality,
        Dynamic_Update,
        Start_Region,
        InGame_HUD,
        InGame_Ability,
        InGame_Info,
        InGame_Overview,
        InGame_Settings,
        InGame_NewsHint,
        InGame_NewsSmall,
        InGame_ShowTime,
        InGame_SourceBillboard,
        InGame_Tutorial,
        InGame_TutorialHint,
        InGame_TutorialObject,
        Ingame_loading,
        Disaster_Precast,
        PopUp_Description,
        Hud_Scenario6,
        ExploreSelect,
        Inventory,
        Survivor,
    }

    /// <summary>
    /// What a panel does to game time while it is shown.
    /// </summary>
    public enum UITimeType
    {
        Normal,
        Keep,
        StopGame,
        StartGame,
        EndGame,
    }

    /// <summary>
    /// Event icon on a city; the number is the sprite index. 1 to 8 are the Leo_Follower_Type
    /// values cast in for follower events.
    /// </summary>
    public enum CityEventType
    {
        LEO = 0,
        LAB = 9,
        COP = 10,
        SHELTER = 11,
    }

    /// <summary>
    /// Text of a top news line, looked up in the panel's LocTypeStruct list.
    /// </summary>
    public enum ELocType
    {
        PHASE_CHANGE,
        LEO_CLEANING_CARBON,
        LEO_RISING_AWARENESS,
        LEO_BUILDING_LAB,
        FOUNDATION_APPEAR,
        FOUNDATION_DISAPPEAR,
        COP_OPEN,
        GOVERNMENT_ACTION,
        COP_SCENARIO2_WORLD,
        CCS_START,
        RECRUIT_FOLLOWER,
        HELP_FOLLOWER,
        BLOCK_FOLLOWER,
    }

    /// <summary>
    /// Kind of an entry in the HUD news list.
    /// </summary>
    public enum NewsListType
    {
        COP,
        LEO,
        RR,
        GA,
        SHELTER,
        BUILD_SHELTER,
    }

    /// <summary>
    /// Scenario 6 resource: eStart is fuel, Health is food, Jeep is water.
    /// </summary>
    public enum ELogicResType
    {
        eStart,
        Health,
        Jeep,
    }

    /// <summary>
    /// Where the red-planet shop was opened from. 0 to 7 carry the EScenarioType whose unlock
    /// sent the player there, so NONE takes EScenarioType.NONE's number.
    /// </summary>
    public enum Entrance
    {
        NONE = 8,
        SHOP_BUTTON,
        POWER_SELECT,
    }
}
