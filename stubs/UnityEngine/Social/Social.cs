// Stand-in for Unity's Social (UnityEngine): entry point to the active social platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Routes calls to the active social platform (a default one that never signs in until
    /// another, e.g. Google Play Games, is made active).
    /// </summary>
    public static class Social
    {
        private static ISocialPlatform platform;

        /// <summary>The active platform; setting null goes back to the default.</summary>
        public static ISocialPlatform Active
        {
            get
            {
                if (platform == null)
                {
                    platform = new Local();
                }
                return platform;
            }
            set
            {
                platform = value;
            }
        }

        /// <summary>The active platform's local player.</summary>
        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        /// <summary>Posts a score through the active platform.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}
