// Stand-in for Unity's Random (UnityEngine): the engine's shared random generator.

namespace UnityEngine
{
    /// <summary>
    /// Shared random numbers: int ranges exclude max, float ranges include both ends.
    /// </summary>
    public sealed class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>Restarts the sequence from seed (host/tests use it for repeatable runs).</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>A number in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); }
        }

        /// <summary>A number in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An integer in [min, max); min when they are equal; in (max, min] when min is larger.</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return generator.Next(min, max);
            }
            return min == max ? min : min - generator.Next(min - max);
        }
    }
}
