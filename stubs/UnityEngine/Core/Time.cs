// Stand-in for Unity's Time (UnityEngine): clock of the simulated frames.
namespace UnityEngine
{
    /// <summary>
    /// Frame clock advanced by Engine.Step. Scaled time stops while timeScale is 0; unscaled and real time go on.
    /// </summary>
    public sealed class Time
    {
        internal static double exactTime;
        private static double realTime;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get { return (float)exactTime; } }

        /// <summary>Scaled length of the current frame.</summary>
        public static float deltaTime { get; private set; }

        /// <summary>Unscaled length of the current frame.</summary>
        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Unscaled seconds since the start (simulated, not the wall clock).</summary>
        public static float realtimeSinceStartup { get { return (float)realTime; } }

        /// <summary>Speed of scaled time; 0 pauses it.</summary>
        public static float timeScale { get; set; } = 1f;

        /// <summary>Number of frames run.</summary>
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            exactTime += deltaTime;
            realTime += frame;
        }

        internal static void Reset()
        {
            exactTime = realTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
