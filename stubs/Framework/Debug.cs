// Stand-in for Framework.Debug (the studio's logging helper): formats the message and writes it
// through UnityEngine.Debug.
namespace Framework
{
    /// <summary>Logging helper.</summary>
    public static class Debug
    {
        public static void LogWarningFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(string.Format(format, args));
        }
    }
}
