namespace Assets.Script.Manager.General
{
    /// <summary>
    /// Scene to load. The number is also the loading-tip type: DEFAULT (0) tips show on every
    /// load, and a scenario scene reads the tips of its number minus 1, as the tutorial has
    /// none, so tip types 1 to 7 belong to scenarios 1 to 7.
    /// </summary>
    public enum ESceneType
    {
        DEFAULT,
        TUTORIAL,
        SCENARIO1,
        SCENARIO2,
        SCENARIO3,
        SCENARIO4,
        SCENARIO5,
        SCENARIO6,
        SCENARIO7,
        TITLE_SCREEN,
        LOADING,
    }
}
