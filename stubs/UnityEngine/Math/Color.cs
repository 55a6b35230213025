// Stand-in for Unity's Color (UnityEngine): an RGBA colour; r, g, b and a are its only fields.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// An RGBA colour with float channels (normally 0 to 1, not clamped).
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        /// <summary>Red.</summary>
        public float r;
        /// <summary>Green.</summary>
        public float g;
        /// <summary>Blue.</summary>
        public float b;
        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>Creates a colour from its channels.</summary>
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Creates an opaque colour.</summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        /// <summary>(0, 0, 0, 1).</summary>
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        /// <summary>(1, 1, 1, 1).</summary>
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        /// <summary>(0, 0, 0, 0).</summary>
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        /// <summary>(1, 0, 0, 1).</summary>
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        /// <summary>(0, 1, 0, 1).</summary>
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Component-wise arithmetic.</summary>
        public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
        public static Color operator *(Color a, float d) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
        public static Color operator *(float d, Color a) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }

        /// <summary>True when the squared channel distance is below 1e-10; Equals is exact.</summary>
        public static bool operator ==(Color lhs, Color rhs)
        {
            Color d = lhs - rhs;
            return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11f;
        }

        public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

        public bool Equals(Color other) { return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a); }
        public override bool Equals(object other) { return other is Color && Equals((Color)other); }
        public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

        /// <summary>Like Unity: "RGBA(r, g, b, a)" with three decimals.</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
