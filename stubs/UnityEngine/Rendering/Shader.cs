// Stand-in for Unity's Shader (UnityEngine): a named shader; nothing is compiled.
namespace UnityEngine
{
    /// <summary>
    /// A shader, known only by name.
    /// </summary>
    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>The shader with that name (every name is found).</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
