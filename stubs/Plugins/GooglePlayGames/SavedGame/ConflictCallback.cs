// Stand-in for Google Play Games' ConflictCallback (GooglePlayGames.BasicApi.SavedGame): a manual conflict handler.
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Called with both copies of a save in conflict; the handler chooses one through the resolver.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData,
        ISavedGameMetadata unmerged, byte[] unmergedData);
}
