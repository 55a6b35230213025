// Stand-in for Unity's TextureFormat (UnityEngine): pixel formats, numbered as in Unity.
namespace UnityEngine
{
    /// <summary>
    /// Pixel format of a Texture2D (kept but not used: pixels are always stored as Color).
    /// </summary>
    public enum TextureFormat
    {
        /// <summary>8 bits each for red, green and blue.</summary>
        RGB24 = 3,
        /// <summary>8 bits each for red, green, blue and alpha.</summary>
        RGBA32 = 4,
        /// <summary>8 bits each for alpha, red, green and blue.</summary>
        ARGB32 = 5,
    }
}
