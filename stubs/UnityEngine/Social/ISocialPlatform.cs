// Stand-in for Unity's ISocialPlatform (UnityEngine.SocialPlatforms): a game service backend.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// A social/game service that Social routes its calls to (members the game uses).
    /// </summary>
    public interface ISocialPlatform
    {
        /// <summary>The player on this device.</summary>
        ILocalUser localUser { get; }

        /// <summary>Posts score to the leaderboard board; callback gets whether it worked.</summary>
        void ReportScore(long score, string board, Action<bool> callback);
    }
}
