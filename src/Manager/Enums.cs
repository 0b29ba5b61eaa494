namespace Assets.Script.Manager
{
    /// <summary>
    /// Scenario being played. The number is the scenario button index, the red-planet config id
    /// and the save value: TUTORIAL is 0, SCENARIO1 to SCENARIO7 are 1 to 7, NONE is none.
    /// </summary>
    public enum EScenarioType
    {
        TUTORIAL,
        SCENARIO1,
        SCENARIO2,
        SCENARIO3,
        SCENARIO4,
        SCENARIO5,
        SCENARIO6,
        SCENARIO7,
        NONE,
    }

    /// <summary>
    /// Difficulty of a run. It starts at 1, as the unlock tables and reward arrays count it.
    /// </summary>
    public enum GameDifficulty
    {
        EASY = 1,
        NORMAL,
        HARD,
    }

    /// <summary>
    /// Game phase by world temperature. The number is the disaster tables' stage column.
    /// </summary>
    public enum GamePhase
    {
        NONE,
        Phase1,
        Phase2,
        Phase3,
        Phase4,
    }

    /// <summary>
    /// Tutorial objective stage, compared by number with GamePhase: INFECTION_SPREAD is
    /// reached at Phase2.
    /// </summary>
    public enum EGamePhase
    {
        INFECTION_SPREAD = 2,
    }

    /// <summary>
    /// Kind of world reaction. A reaction code's hundreds digit is its kind: 1xx COP_VOTE up to
    /// 7xx COP_SCENARIO3.
    /// </summary>
    public enum WorldReactionType
    {
        NONE,
        COP_VOTE,
        GOVERNMENT_ACTION,
        REGION_REQUIREMENT,
        MODIFIED_SECRETLY,
        MODIFIED_ABOVE_BOARD,
        BUILD_SHELTER,
        COP_SCENARIO3,
    }

    /// <summary>
    /// Stat an empowered skill modifies (the ModifyType column; values from 200 up are flags
    /// read by number).
    /// </summary>
    public enum EAffection
    {
        DAMAGE,
    }

    /// <summary>
    /// Look of a skill map icon.
    /// </summary>
    public enum ESkillIconStatus
    {
        NORMAL,
        AVAILABLE,
        DISABLED,
    }

    /// <summary>
    /// Why a scenario 6 resource changed.
    /// </summary>
    public enum EResChangeReason
    {
        none,
        travelReward,
    }
}
