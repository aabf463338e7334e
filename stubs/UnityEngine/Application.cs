// Stand-in for UnityEngine.Application, Cursor, Screen and Display (Unity engine): the player's settings,
// held as values; Quit ends the frame loop after OnApplicationQuit.
using System.IO;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Application
    {
        static string s_persistentDataPath;

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null) SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-data"));
                return s_persistentDataPath;
            }
        }

        internal static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            s_persistentDataPath = path;
        }

        public static string version
        {
            // Fixed in this stub; Unity returns the version set in the project.
            get { return "1.0"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        static bool s_fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            s_fullScreen = fullscreen;
        }
    }

    public class Display
    {
        public static Display main { get; } = new Display();

        public int systemWidth
        {
            // Follows SetResolution in this stub; Unity reports the display's native width.
            get { return Screen.width; }
        }

        public int systemHeight
        {
            get { return Screen.height; }
        }
    }
}
