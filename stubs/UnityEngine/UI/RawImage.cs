// Stand-in for Unity's UI RawImage (UnityEngine.UI): shows a Texture.
namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element showing a texture.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        /// <summary>The texture shown.</summary>
        public Texture texture { get; set; }
    }
}
