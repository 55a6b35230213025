// Stand-in for Unity's Graphics (UnityEngine): GPU copies, which do nothing here.
namespace UnityEngine
{
    /// <summary>
    /// GPU drawing helpers (nothing is drawn).
    /// </summary>
    public class Graphics
    {
        /// <summary>Draws source into dest with a material: nothing to do here.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
