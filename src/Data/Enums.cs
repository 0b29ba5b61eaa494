namespace Assets.Script.Data
{
    /// <summary>
    /// Landscape of a block. The names, camel-cased, are the landscape columns of the disaster
    /// sequence tables, and WorldManager scans the values from 0 upwards.
    /// </summary>
    public enum ELandscapeType
    {
        NONE,
        CITY,
        MOUNTAIN,
        RIVER,
        FOREST,
        CROPS,
        BARREN,
        DESERT,
        SEA,
        ICE,
    }

    /// <summary>
    /// What a block's landscape turns into after a disaster.
    /// </summary>
    public enum ELandscapeChangeType
    {
        SEA,
    }

    /// <summary>
    /// Colour band of a top news line: A and B blue, C and D red.
    /// </summary>
    public enum ENewsType
    {
        A,
        B,
        C,
        D,
    }

    /// <summary>
    /// Where the names sit in a top news line; NONE shows the line without names.
    /// </summary>
    public enum ENamePosition
    {
        NONE,
        FRONT,
        BEHIND,
    }

    /// <summary>
    /// Which top news list shows a line: the world one, the region one, or both.
    /// </summary>
    public enum ENewsArea
    {
        WORLD,
        REGION,
        BOTH,
    }

    /// <summary>
    /// Kind of playback component whose speed follows the game speed.
    /// </summary>
    public enum EObjectTag
    {
        TAG_ANIMATOR,
        TAG_ANIMATION,
        TAG_PARTICLE,
    }

    /// <summary>
    /// State of the scenario 6 travel; NONE when no travel is under way.
    /// </summary>
    public enum ETravelState
    {
        NONE,
        eToTravel,
        eToTavelConsidering,
    }

    /// <summary>
    /// Leo's followers in scenario 4. CARBON_FOLLOWER is 1, as the recruit action codes are,
    /// and each corrupted kind follows its plain kind, because a value is cast to CityEventType
    /// and the corrupted one is taken as value + 1. Saves keep the names.
    /// </summary>
    public enum Leo_Follower_Type
    {
        NONE,
        CARBON_FOLLOWER,
        CARBON_FOLLOWER_CORRUPTED,
        AWARENESS_FOLLOWER,
        AWARENESS_FOLLOWER_CORRUPTED,
        CCS_FOLLOWER,
        CCS_FOLLOWER_CORRUPTED,
        SPECIAL_FOLLOWER,
        SPECIAL_FOLLOWER_CORRUPTED,
    }

    /// <summary>
    /// Leo's activity band by world temperature; phase0 means Leo is not active.
    /// </summary>
    public enum LeoPhase
    {
        phase0,
        phase1,
        phase2,
        phase3,
    }

    /// <summary>
    /// Whether Leo may act in the city he stays in.
    /// </summary>
    public enum LeoState
    {
        NOT_WORK,
        DISABLE,
    }

    /// <summary>
    /// Kind of ability, as the Skill_Type column numbers it (2 is the trade kind).
    /// </summary>
    public enum SkillType
    {
        PRODUCT = 1,
        IMPORT_EXPORT = 2,
        RUMOR_AWARENESS,
        AWARENESS_PREVENT_RISE,
        AWARENESS_PREVENT_DISASTER,
        AWARENESS_REDUCE,
        RUMOR_LEO,
        RUMOR_SLOWDOWN_LEO,
        COMMON_DISASTER,
    }

    /// <summary>
    /// Temperature band that picks the atmosphere halo; it has no fourth band.
    /// </summary>
    public enum TemperaturePhase
    {
        Phase1,
        Phase2,
        Phase3,
    }

    /// <summary>
    /// Scripted flow a news popup starts; NONE for a plain popup.
    /// </summary>
    public enum TutorialType
    {
        NONE,
        FOG_FIRST_APPEAR,
        BUBBLE_FIRST_APPEAR,
        COIN_FIRST_APPEAR,
        MONEY_RETURN,
        LEARN_ABILITY,
        CCS_FIRST_APPEAR,
        REDUCE_CCS,
        SHOW_DISASTER_BUTTON,
        DISASTER_OPERATION_TUTORIAL,
        BUBBLE_PHASE_CHANGE,
        ICEMELT_GREENLAND,
        ICELMELT_SOUTHPOLE,
        AUTO_DISASTER,
        LEO_APPEAR,
        LEO_RUMOR,
        LEO_BUILD_LAB,
        COP_APPEAR,
        GOVERNMENT_ACTION_APPEAR,
        REGION_REQUIREMENT_APPEAR,
        LEO_FOLLOWER_CREATE,
    }

    /// <summary>
    /// Key of a global modifier that a world reaction adds up; the values come from the data as
    /// numbers.
    /// </summary>
    public enum WorldReactionModifiedType
    {
    }
}
