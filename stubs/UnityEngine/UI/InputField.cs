// Stand-in for Unity's UI InputField (UnityEngine.UI): an editable text box.
namespace UnityEngine.UI
{
    /// <summary>
    /// An editable text box.
    /// </summary>
    public class InputField : Selectable
    {
        /// <summary>The typed text.</summary>
        public string text { get; set; } = string.Empty;
    }
}
