// Stand-in for the game's update server: serves the version manifest and the patch files of a
// folder on this machine, named by the environment variable PROGRAM_UPDATE_DIR. The manifest is
// manifest.txt, one "key=value" a line: app (the newest app version), patch (the newest patch
// version), file (the patch file, beside the manifest) and store (the app's store address).
// Unset, no server is set up and a check finds no manifest; a folder without manifest.txt is a
// server that cannot be reached.
using System;
using System.IO;

namespace UpdateService
{
    /// <summary>The update server's two answers: the manifest and a patch file.</summary>
    public static class UpdateServer
    {
        private static string Folder
        {
            get { return Environment.GetEnvironmentVariable("PROGRAM_UPDATE_DIR"); }
        }

        /// <summary>The manifest's text; null when no server is set up; an IOException when the server cannot be reached.</summary>
        public static string GetManifest()
        {
            return string.IsNullOrEmpty(Folder) ? null : File.ReadAllText(Path.Combine(Folder, "manifest.txt"));
        }

        /// <summary>The size in bytes of a patch file; an IOException when it cannot be reached.</summary>
        public static long GetFileSize(string file)
        {
            return new FileInfo(Path.Combine(Folder, file)).Length;
        }

        /// <summary>Opens a patch file for download.</summary>
        public static Stream Download(string file)
        {
            return File.OpenRead(Path.Combine(Folder, file));
        }
    }
}
