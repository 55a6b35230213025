// Stand-in for Unity's Sprite (UnityEngine): a picture cut from a texture.
namespace UnityEngine
{
    /// <summary>
    /// A 2D picture; a new one (e.g. a Resources placeholder) shows a blank 1x1 texture.
    /// </summary>
    public sealed class Sprite : Object
    {
        /// <summary>The texture the sprite is cut from.</summary>
        public Texture2D texture { get; internal set; } = new Texture2D(1, 1);
    }
}
