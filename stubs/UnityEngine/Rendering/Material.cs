// Stand-in for Unity's Material (UnityEngine): a shader with its settings.
namespace UnityEngine
{
    /// <summary>
    /// A material: the shader it draws with.
    /// </summary>
    public class Material : Object
    {
        /// <summary>A material using shader.</summary>
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>The shader used.</summary>
        public Shader shader { get; set; }
    }
}
