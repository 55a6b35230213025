// Stand-in for Unity's Camera (UnityEngine): a full-screen camera with an identity projection.
namespace UnityEngine
{
    /// <summary>
    /// A camera covering the whole screen; world points map to the same screen points.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The screen area the camera draws to: the whole screen.</summary>
        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        /// <summary>The screen point of a world position (identity projection).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
