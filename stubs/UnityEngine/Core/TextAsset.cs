// Stand-in for Unity's TextAsset (UnityEngine): the text of a file under Resources.
namespace UnityEngine
{
    /// <summary>
    /// A text file loaded by Resources.Load.
    /// </summary>
    public class TextAsset : Object
    {
        /// <summary>An empty text asset.</summary>
        public TextAsset() : this("")
        {
        }

        /// <summary>A text asset holding the text.</summary>
        public TextAsset(string text) { this.text = text; }

        /// <summary>The file's contents.</summary>
        public string text { get; private set; }

        /// <summary>The text, as in Unity.</summary>
        public override string ToString() { return text; }
    }
}
