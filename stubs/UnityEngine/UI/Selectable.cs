// Stand-in for Unity's UI Selectable (UnityEngine.UI): base of controls that take input.
namespace UnityEngine.UI
{
    /// <summary>
    /// Base of UI controls that can be switched off for input.
    /// </summary>
    public class Selectable : Behaviour
    {
        /// <summary>Whether the control accepts input.</summary>
        public bool interactable { get; set; } = true;
    }
}
