// Stand-in for Unity's CanvasGroup (UnityEngine): alpha and input switches for a UI subtree.
namespace UnityEngine
{
    /// <summary>
    /// Alpha and input settings for a UI subtree (held only).
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        /// <summary>Opacity of the group.</summary>
        public float alpha { get; set; } = 1f;

        /// <summary>Whether the group receives clicks.</summary>
        public bool blocksRaycasts { get; set; } = true;

        /// <summary>Whether the group's controls accept input.</summary>
        public bool interactable { get; set; } = true;
    }
}
