// Stand-in for Unity's RenderMode (UnityEngine): how a Canvas is placed.
namespace UnityEngine
{
    /// <summary>
    /// How a Canvas is placed on screen.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>Drawn over the screen.</summary>
        ScreenSpaceOverlay = 0,
        /// <summary>Drawn in front of a camera.</summary>
        ScreenSpaceCamera = 1,
        /// <summary>Placed in the world.</summary>
        WorldSpace = 2,
    }
}
