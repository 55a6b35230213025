// Stand-in for Unity's RenderTexture (UnityEngine): a render target; nothing renders into it.
namespace UnityEngine
{
    /// <summary>
    /// A render target of a given size.
    /// </summary>
    public class RenderTexture : Texture
    {
        /// <summary>Creates a render target of the given size (depth-buffer bits are not kept).</summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The target ReadPixels reads from (null: the screen).</summary>
        public static RenderTexture active { get; set; }

        /// <summary>Frees the GPU memory: nothing to do here.</summary>
        public void Release()
        {
        }
    }
}
