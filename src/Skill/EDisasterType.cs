namespace Assets.Script.Skill
{
    /// <summary>
    /// Disaster kind. The number is the disaster id of the tables (sequence rows and columns,
    /// DisasterId); 0 means none. The precast preview reads row 6 as the hot-air cast, 1 as the
    /// hurricane and 3 as the famine.
    /// </summary>
    public enum EDisasterType
    {
        NONE = 0,
        HURRICANE = 1,
        DEBRISFLOW = 2,
        FAMINE = 3,
        DROUGHT = 4,
        EXTREMEHOT = 5,
        HOTAIR = 6,
        FLOOD = 7,
        PESTILENCE = 8,
        RIOT = 9,
        SANDSTORM = 10,
        SEALEVELRISING = 11,
        TSUNAMI = 12,
        WAR = 13,
        WILDFIRE = 14,
    }
}
