using System;
using System.IO;
using Argon.Utilities;

namespace Argon.Tests
{
    /// <summary>
    /// Points Argon's settings folder (the application data folder, which Mono takes from
    /// XDG_CONFIG_HOME) at a fresh temporary folder and loads the settings from there.
    /// </summary>
    static class Settings
    {
        public static string Folder { get; private set; }

        public static void UseTemporaryFolder()
        {
            Folder = Path.Combine(Path.GetTempPath(), "ArgonTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            ApplicationSettings.Initialise();
        }
    }
}
