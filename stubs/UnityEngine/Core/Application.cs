// Stand-in for UnityEngine.Application, Cursor and Screen, written for this project: headless, not Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The setting that points saves and PlayerPrefs at a folder.</summary>
        public const string DataPathVariable = "GAME_PERSISTENT_DATA_PATH";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DungeonCards");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isPlaying => true;

        public static bool isEditor => false;

        /// <summary>Closes the game as a player would: OnApplicationQuit, PlayerPrefs saved, every object destroyed.</summary>
        public static void Quit() => Engine.Quit();
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
