// Stand-in for Unity's Mathf (UnityEngine): float maths with Unity's semantics.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float maths helpers. Sign(0) is 1, Min/Max return the second argument unless the first
    /// compares strictly smaller/larger (so a NaN second argument wins), Lerp clamps t.
    /// </summary>
    public struct Mathf
    {
        /// <summary>Pi.</summary>
        public const float PI = (float)Math.PI;
        /// <summary>Degrees to radians factor.</summary>
        public const float Deg2Rad = PI * 2f / 360f;
        /// <summary>Radians to degrees factor.</summary>
        public const float Rad2Deg = 1f / Deg2Rad;

        /// <summary>Abs as float (System.Math).</summary>
        public static float Abs(float f) { return Math.Abs(f); }
        /// <summary>Sqrt as float (System.Math).</summary>
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        /// <summary>Exp as float (System.Math).</summary>
        public static float Exp(float power) { return (float)Math.Exp(power); }
        /// <summary>Log as float (System.Math).</summary>
        public static float Log(float f) { return (float)Math.Log(f); }
        /// <summary>Pow as float (System.Math).</summary>
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        /// <summary>Sin as float (System.Math).</summary>
        public static float Sin(float f) { return (float)Math.Sin(f); }
        /// <summary>Cos as float (System.Math).</summary>
        public static float Cos(float f) { return (float)Math.Cos(f); }
        /// <summary>Tan as float (System.Math).</summary>
        public static float Tan(float f) { return (float)Math.Tan(f); }
        /// <summary>Acos as float (System.Math).</summary>
        public static float Acos(float f) { return (float)Math.Acos(f); }
        /// <summary>Atan as float (System.Math).</summary>
        public static float Atan(float f) { return (float)Math.Atan(f); }
        /// <summary>Atan2 as float (System.Math).</summary>
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

        /// <summary>1 for zero and positive values, -1 otherwise.</summary>
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        /// <summary>a when a &lt; b, else b.</summary>
        public static float Min(float a, float b) { return a < b ? a : b; }
        /// <summary>a when a &lt; b, else b.</summary>
        public static int Min(int a, int b) { return a < b ? a : b; }
        /// <summary>a when a &gt; b, else b.</summary>
        public static float Max(float a, float b) { return a > b ? a : b; }
        /// <summary>a when a &gt; b, else b.</summary>
        public static int Max(int a, int b) { return a > b ? a : b; }

        /// <summary>value limited to [min, max].</summary>
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>value limited to [min, max].</summary>
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>value limited to [0, 1].</summary>
        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>Where value lies between a and b, clamped to [0, 1]; 0 when a equals b.</summary>
        public static float InverseLerp(float a, float b, float value)
        {
            return a != b ? Clamp01((value - a) / (b - a)) : 0f;
        }

        /// <summary>Largest integer not above f.</summary>
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        /// <summary>Nearest integer; halves go to the even one.</summary>
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }
}
