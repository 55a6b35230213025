// Stand-in for Unity's Canvas (UnityEngine): the root of a UI tree.
namespace UnityEngine
{
    /// <summary>
    /// Root of a UI tree; holds how it is placed and the camera it uses.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        /// <summary>How the canvas is placed (Unity's default: overlay).</summary>
        public RenderMode renderMode { get; set; }

        /// <summary>The camera of a ScreenSpaceCamera or WorldSpace canvas.</summary>
        public Camera worldCamera { get; set; }

        /// <summary>Draw order among root canvases: a higher one draws over a lower one (Unity's default: 0).</summary>
        public int sortingOrder { get; set; }
    }
}
