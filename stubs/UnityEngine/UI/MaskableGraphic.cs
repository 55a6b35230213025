// Stand-in for Unity's MaskableGraphic (UnityEngine.UI): a Graphic that masks can clip.
namespace UnityEngine.UI
{
    /// <summary>
    /// A Graphic that masks can clip (no extra behaviour here).
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
