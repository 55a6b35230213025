// Stand-in for Unity's IUserProfile (UnityEngine.SocialPlatforms): a player's public profile.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// A player as a social platform shows them.
    /// </summary>
    public interface IUserProfile
    {
        /// <summary>The player's id on the platform.</summary>
        string id { get; }

        /// <summary>The player's display name.</summary>
        string userName { get; }
    }
}
