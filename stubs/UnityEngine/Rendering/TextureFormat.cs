// Stand-in for Unity's TextureFormat (UnityEngine): pixel formats, numbered as in Unity.
namespace UnityEngine
{
    /// <summary>
    /// Pixel format of a Texture2D (not used: pixels are always stored as Color).
    /// </summary>
    public enum TextureFormat
    {
        /// <summary>8 bits each for red, green and blue.</summary>
        RGB24 = 3,
    }
}
