// Stand-in for Unity's Application (UnityEngine): level loading, platform facts and paths of a desktop player.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Level loading through the scenes registered with Engine.RegisterScene, plus platform facts and paths.
    /// </summary>
    public sealed class Application
    {
        /// <summary>Destroys the level's objects (not the kept ones) and builds the named level; during a frame, at its end.</summary>
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }

        /// <summary>Loads the named level at the end of a frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevelAsync(name); }

        /// <summary>The name of the last loaded level.</summary>
        public static string loadedLevelName { get { return Engine.LevelName; } }

        /// <summary>Logs the URL and keeps it in Engine.LastUrl instead of opening it.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            Engine.LastUrl = url;
        }

        /// <summary>Logs and raises Engine.QuitRequested.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>False: a player, not the editor.</summary>
        public static bool isEditor { get { return false; } }

        /// <summary>True.</summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>False: a desktop player.</summary>
        public static bool isMobilePlatform { get { return false; } }

        /// <summary>As Engine.InternetReachability reports.</summary>
        public static NetworkReachability internetReachability { get { return Engine.InternetReachability; } }

        /// <summary>The StreamingAssets folder beside the program.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>The program's folder.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); } }
    }
}
