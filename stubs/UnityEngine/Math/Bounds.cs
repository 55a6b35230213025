// Stand-in for Unity's Bounds (UnityEngine): an axis-aligned box given by centre and size.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned box.
    /// </summary>
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        /// <summary>Creates a box from its centre and full size.</summary>
        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        /// <summary>Centre of the box.</summary>
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        /// <summary>Full size of the box.</summary>
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        /// <summary>Smallest corner.</summary>
        public Vector3 min { get { return m_Center - m_Extents; } }
        /// <summary>Largest corner.</summary>
        public Vector3 max { get { return m_Center + m_Extents; } }

        /// <summary>Like Unity: "Center: (..), Extents: (..)".</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
        }
    }
}
