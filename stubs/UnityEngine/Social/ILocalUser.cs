// Stand-in for Unity's ILocalUser (UnityEngine.SocialPlatforms): the player on this device.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The player signed in on this device.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        /// <summary>Whether the player is signed in.</summary>
        bool authenticated { get; }
    }
}
