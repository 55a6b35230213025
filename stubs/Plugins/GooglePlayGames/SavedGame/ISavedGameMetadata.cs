// Stand-in for Google Play Games' ISavedGameMetadata (GooglePlayGames.BasicApi.SavedGame): one save's details.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// A save's name and details; only an open one may be read or committed.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>Whether the save is open.</summary>
        bool IsOpen { get; }
        /// <summary>The save's name.</summary>
        string Filename { get; }
        /// <summary>The text shown for it.</summary>
        string Description { get; }
        /// <summary>Play time recorded with it.</summary>
        TimeSpan TotalTimePlayed { get; }
        /// <summary>When it was last committed.</summary>
        DateTime LastModifiedTimestamp { get; }
    }
}
