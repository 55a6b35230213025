// Stand-in for Unity's UI Image (UnityEngine.UI): shows a Sprite.
namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element showing a sprite.
    /// </summary>
    public class Image : MaskableGraphic
    {
        /// <summary>The sprite shown.</summary>
        public Sprite sprite { get; set; }
    }
}
