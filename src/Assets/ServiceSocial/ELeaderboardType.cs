namespace Assets.ServiceSocial
{
    /// <summary>
    /// Leaderboard per scenario and difficulty, numbered from 0 without gaps, as LeaderboardMgr
    /// casts 0 upwards.
    /// </summary>
    public enum ELeaderboardType
    {
        SCENARIO1_EASY,
        SCENARIO1_NORMAL,
        SCENARIO1_HARD,
        SCENARIO2_EASY,
        SCENARIO2_NORMAL,
        SCENARIO2_HARD,
        SCENARIO3_EASY,
        SCENARIO3_NORMAL,
        SCENARIO3_HARD,
        SCENARIO4_EASY,
        SCENARIO4_NORMAL,
        SCENARIO4_HARD,
        SCENARIO5_EASY,
        SCENARIO5_NORMAL,
        SCENARIO5_HARD,
    }
}
