// Stand-in for Unity's UI Graphic (UnityEngine.UI): base of drawn UI elements (nothing is drawn).
namespace UnityEngine.UI
{
    /// <summary>
    /// Base of UI elements that have a colour and sit on a RectTransform under a Canvas.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        /// <summary>Tint of the element.</summary>
        public virtual Color color { get; set; } = Color.white;

        /// <summary>The nearest Canvas on this object or its parents.</summary>
        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        /// <summary>This element's RectTransform.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Fades the renderer alpha (not color) to alpha: nothing is drawn here.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }

        /// <summary>Sizes the element to its picture: nothing to do without real art.</summary>
        public virtual void SetNativeSize()
        {
        }
    }
}
