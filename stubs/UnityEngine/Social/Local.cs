// Stand-in for Unity's default social platform (UnityEngine.SocialPlatforms): no service, never signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The platform Social uses until another is made active; it is also its own local player,
    /// who never signs in and has Unity's default profile values.
    /// </summary>
    internal sealed class Local : ISocialPlatform, ILocalUser
    {
        /// <summary>The unsigned local player (this object).</summary>
        public ILocalUser localUser { get { return this; } }

        /// <summary>Unity's default id.</summary>
        public string id { get { return "0"; } }

        /// <summary>Unity's default name.</summary>
        public string userName { get { return "Uninitialized"; } }

        /// <summary>Never signed in.</summary>
        public bool authenticated { get { return false; } }

        /// <summary>Like Unity: logs an error and does not call back while not signed in.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.LogError("You need to authenticate the local user first");
        }
    }
}
