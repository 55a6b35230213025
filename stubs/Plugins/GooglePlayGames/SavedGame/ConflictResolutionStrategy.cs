// Stand-in for Google Play Games' ConflictResolutionStrategy (GooglePlayGames.BasicApi.SavedGame): the automatic conflict rule.
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Which copy wins when an opened save has a conflict.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
    }
}
