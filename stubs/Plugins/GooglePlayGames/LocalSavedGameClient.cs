// Stand-in for Google Play Games' saved-game client (GooglePlayGames): saves as files in a local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    /// <summary>
    /// Keeps each save as &lt;name&gt;.save (data) and &lt;name&gt;.meta (details) in Folder. There is one copy
    /// of each save, so opening never meets a conflict; results come back at once.
    /// </summary>
    public class LocalSavedGameClient : ISavedGameClient
    {
        /// <summary>Where the saves are kept: SavedGames beside the program.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "SavedGames");

        internal static string PathOf(string filename, string extension)
        {
            return Path.Combine(Folder, filename + extension);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // Unlike the Play Games client, which opens the save through the service and may meet
            // a conflict, this stub ignores source and resolutionStrategy and always succeeds at
            // once.
            callback(SavedGameRequestStatus.Success, new LocalSavedGameMetadata(filename, true));
        }

        public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
            ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            // conflictCallback and prefetchDataOnConflict are ignored here, so a manual conflict
            // handler is never called in this stub.
            completedCallback(SavedGameRequestStatus.Success, new LocalSavedGameMetadata(filename, true));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (!metadata.IsOpen)
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            string path = PathOf(metadata.Filename, ".save");
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        /// <summary>Logs the saves the picker would list, then reports it closed.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            FetchAllSavedGames(DataSource.ReadCacheOrNetwork, (status, saves) =>
                Debug.Log("[PlayGames] " + uiTitle + ": " + string.Join(", ", saves.Take((int)maxDisplayedSavedGames)
                    .Select(s => s.Filename + " (" + s.Description + ")"))));
            // Unlike Play Games, which shows a picker the player can choose from, this stub only
            // logs the list and always reports UserClosedUI with null, so no save is ever
            // selected.
            callback(SelectUIStatus.UserClosedUI, null);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!metadata.IsOpen)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            TimeSpan played = updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed;
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(metadata.Filename, ".save"), updatedBinaryData);
            File.WriteAllText(PathOf(metadata.Filename, ".meta"),
                played.Ticks + "\n" + (updateForMetadata.UpdatedDescription ?? metadata.Description));
            callback(SavedGameRequestStatus.Success, new LocalSavedGameMetadata(metadata.Filename, false));
        }

        public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
        {
            List<ISavedGameMetadata> saves = new List<ISavedGameMetadata>();
            if (Directory.Exists(Folder))
            {
                saves.AddRange(Directory.GetFiles(Folder, "*.meta")
                    .Select(p => new LocalSavedGameMetadata(Path.GetFileNameWithoutExtension(p), false)));
            }
            callback(SavedGameRequestStatus.Success, saves);
        }
    }
}
