// Stand-in for UnityEngine.Application (Unity engine): the player's settings and requests. There is
// no network; Quit and OpenURL are recorded on Engine for the host.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Player-wide settings and requests.</summary>
    public static class Application
    {
        /// <summary>The device language; the host may set it (English by default).</summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        /// <summary>The data folder: env var PROGRAM_DATA_DIR, else program-data under the temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PROGRAM_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "program-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Records the URL as Engine.LastOpenedUrl.</summary>
        public static void OpenURL(string url) { Engine.LastOpenedUrl = url; }

        /// <summary>Records the request as Engine.QuitRequested.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }
}
