// Stand-in for Unity's Rect (UnityEngine): a 2D rectangle given by position and size.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A rectangle from (x, y) with a width and height.
    /// </summary>
    public struct Rect
    {
        /// <summary>Creates a rectangle from its corner and size.</summary>
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>Left edge.</summary>
        public float x { get; set; }
        /// <summary>Bottom edge.</summary>
        public float y { get; set; }
        /// <summary>Width.</summary>
        public float width { get; set; }
        /// <summary>Height.</summary>
        public float height { get; set; }
        /// <summary>Smallest x.</summary>
        public float xMin { get { return x; } }
        /// <summary>Largest x.</summary>
        public float xMax { get { return x + width; } }

        /// <summary>Centre point; setting it moves the rectangle.</summary>
        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set
            {
                x = value.x - width / 2f;
                y = value.y - height / 2f;
            }
        }

        /// <summary>Like Unity: "(x:.., y:.., width:.., height:..)" with two decimals.</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
