// Stand-in for Unity's Material (UnityEngine): a shader with its settings (nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// A material to draw with; nothing is drawn, so it keeps nothing.
    /// </summary>
    public class Material : Object
    {
        /// <summary>A material using shader.</summary>
        public Material(Shader shader)
        {
        }
    }
}
