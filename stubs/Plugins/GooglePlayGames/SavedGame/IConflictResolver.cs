// Stand-in for Google Play Games' IConflictResolver (GooglePlayGames.BasicApi.SavedGame): settles a save conflict.
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Given to a ConflictCallback to pick the copy to keep.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>Keeps the chosen copy.</summary>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
