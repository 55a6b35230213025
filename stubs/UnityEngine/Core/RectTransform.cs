// Stand-in for Unity's RectTransform (UnityEngine): a UI transform with a size, anchored at the parent's centre.
namespace UnityEngine
{
    /// <summary>
    /// A Transform with a rectangle. Anchors and pivot are fixed at the centre, so anchoredPosition is the
    /// local position and rect is sizeDelta centred on the pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        /// <summary>The rectangle's size.</summary>
        public Vector2 sizeDelta { get; set; }

        /// <summary>Position of the pivot relative to the anchors (the local x and y).</summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>anchoredPosition with the local z.</summary>
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>The rectangle in local space, centred on the pivot.</summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }
}
