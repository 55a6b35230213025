// Stand-in for Unity's Renderer (UnityEngine): the component that draws an object (never draws here).
namespace UnityEngine
{
    /// <summary>
    /// Draws its object with a material.
    /// </summary>
    public class Renderer : Component
    {
        /// <summary>The material drawn with.</summary>
        public Material material { get; set; }
    }
}
