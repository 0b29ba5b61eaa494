// Stand-in for UnityEngine.Debug (Unity engine): log calls, one Engine.LogHandler call each;
// warnings start with "[warn] ", errors with "[error] ".
using System;

namespace UnityEngine
{
    /// <summary>Writes log lines through Engine.LogHandler.</summary>
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("[warn] ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("[warn] ", string.Format(format, args)); }
        public static void LogError(object message) { Write("[error] ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("[error] ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("[error] ", exception); }

        private static void Write(string prefix, object message)
        {
            Action<string> handler = Engine.LogHandler;
            if (handler != null) handler(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}
