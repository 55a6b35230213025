// Stand-in for Google Play Games' Achievement (GooglePlayGames.BasicApi): one achievement's state.
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// An achievement and whether the player has unlocked it.
    /// </summary>
    public class Achievement
    {
        /// <summary>The achievement's id.</summary>
        public string Id { get; private set; }
        /// <summary>Whether it is unlocked.</summary>
        public bool IsUnlocked { get; internal set; }

        /// <summary>Creates a locked achievement.</summary>
        public Achievement(string id)
        {
            Id = id;
        }
    }
}
