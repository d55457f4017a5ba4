// Stand-in for UnityEngine.Application (paths, platform, level loading; the log members are in Core): values are the host's settings.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static partial class Application
    {
        static string s_StreamingAssetsPath;

        /// <summary>
        /// Settable here, while Unity's Application.platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data").Replace('\\', '/');
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Persistent").Replace('\\', '/');

        // Follows dataPath and platform unless set.
        public static string streamingAssetsPath
        {
            get
            {
                if (s_StreamingAssetsPath != null)
                    return s_StreamingAssetsPath;
                return platform == RuntimePlatform.Android ? "jar:file://" + dataPath + "!/assets" : dataPath + "/StreamingAssets";
            }
            set { s_StreamingAssetsPath = value; }
        }

        public static bool isPlaying { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        // Stand-in: the build's level list; a name loaded that is not in it is added.
        public static readonly List<string> levels = new List<string>();
        public static string loadedLevelName { get; private set; } = "";
        public static int loadedLevel { get; private set; }

        // Stand-in: set by Quit, read by the host's loop; the last url given to OpenURL.
        public static bool quitRequested { get; private set; }
        public static string lastOpenedURL { get; private set; }

        public static void Quit() { quitRequested = true; }
        public static void OpenURL(string url) { lastOpenedURL = url; }

        /// <summary>
        /// The level counts as loaded at once, whereas Unity's LoadLevel makes the switch at the
        /// start of the next frame.
        /// </summary>
        public static void LoadLevel(string name) { FinishLoad(name, LevelIndex(name)); }
        public static void LoadLevel(int index) { FinishLoad(LevelName(index), index); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            int index = LevelIndex(name);
            return AsyncOperation.Start(0.9f, () => FinishLoad(name, index));
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return AsyncOperation.Start(0.9f, () => FinishLoad(LevelName(index), index));
        }

        static int LevelIndex(string name)
        {
            int i = levels.IndexOf(name);
            if (i < 0)
            {
                levels.Add(name);
                i = levels.Count - 1;
            }
            return i;
        }

        static string LevelName(int index)
        {
            // An index outside the list yields its own digits as the name, whereas Unity does not
            // load an index missing from the build's levels.
            return index >= 0 && index < levels.Count ? levels[index] : index.ToString();
        }

        static void FinishLoad(string name, int index)
        {
            loadedLevelName = name;
            loadedLevel = index;
            PlayerLoop.LevelWasLoaded(index);
        }
    }
}
