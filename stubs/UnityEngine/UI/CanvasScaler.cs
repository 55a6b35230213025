// Stand-in for Unity's CanvasScaler (UnityEngine.UI): the canvas' design resolution.
namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the resolution the UI was designed for.
    /// </summary>
    public class CanvasScaler : Behaviour
    {
        /// <summary>Design resolution (Unity's default 800 x 600).</summary>
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
