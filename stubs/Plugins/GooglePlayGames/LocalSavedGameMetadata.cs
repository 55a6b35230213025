// Stand-in for Google Play Games' saved-game metadata (GooglePlayGames): a save kept as files by LocalSavedGameClient.
using System;
using System.IO;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    /// <summary>
    /// A save's details, read from its .meta file (play-time ticks, a new line, the description).
    /// </summary>
    internal sealed class LocalSavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen { get; private set; }
        public string Filename { get; private set; }
        public string Description { get; private set; }
        public TimeSpan TotalTimePlayed { get; private set; }
        public DateTime LastModifiedTimestamp { get; private set; }

        /// <summary>Reads the save's details; a save never committed has none.</summary>
        public LocalSavedGameMetadata(string filename, bool isOpen)
        {
            Filename = filename;
            IsOpen = isOpen;
            Description = string.Empty;
            string path = LocalSavedGameClient.PathOf(filename, ".meta");
            if (File.Exists(path))
            {
                string[] parts = File.ReadAllText(path).Split('\n', 2);
                TotalTimePlayed = TimeSpan.FromTicks(long.Parse(parts[0]));
                Description = parts[1];
                LastModifiedTimestamp = File.GetLastWriteTime(path);
            }
        }
    }
}
