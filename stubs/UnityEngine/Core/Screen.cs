// Stand-in for Unity's Screen (UnityEngine): a fixed 1280x720 screen.
namespace UnityEngine
{
    /// <summary>
    /// The screen size in pixels.
    /// </summary>
    public sealed class Screen
    {
        /// <summary>1280.</summary>
        public static int width { get { return 1280; } }

        /// <summary>720.</summary>
        public static int height { get { return 720; } }
    }
}
