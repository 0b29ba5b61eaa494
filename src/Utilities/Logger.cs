namespace Assets.Script.Utilities
{
    /// <summary>
    /// The game's log channel name, imported as an alias by the managers; they log through
    /// UnityEngine.Debug.
    /// </summary>
    public static class Logger
    {
    }
}
