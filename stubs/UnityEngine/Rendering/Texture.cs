// Stand-in for Unity's Texture (UnityEngine): base of images; only the size is kept.
namespace UnityEngine
{
    /// <summary>
    /// Base class of textures: holds the size in pixels.
    /// </summary>
    public class Texture : Object
    {
        /// <summary>Width in pixels.</summary>
        public virtual int width { get; set; }

        /// <summary>Height in pixels.</summary>
        public virtual int height { get; set; }
    }
}
