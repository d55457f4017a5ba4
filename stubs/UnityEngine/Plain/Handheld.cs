// Stand-in for UnityEngine.Handheld: plain, plays no movie; keeps the last movie asked for.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }

    public static partial class Handheld
    {
        public static string lastMoviePath;
        public static FullScreenMovieControlMode lastControlMode;

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            lastMoviePath = path;
            lastControlMode = controlMode;
            return true;
        }
    }
}
