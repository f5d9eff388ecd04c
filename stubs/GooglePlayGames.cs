// Stand-in for the Google Play Games plug-in, a sign-in service and game server: sign-in always
// succeeds, achievements and scores are printed, the boards print that they open, and saved games
// are files in persistentDataPath/SavedGames.
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
	}

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
	}

	public enum SelectUIStatus
	{
		SavedGameSelected,
		UserClosedUI,
	}

	public enum SavedGameRequestStatus
	{
		Success,
		BadInputError,
	}

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		string Description { get; }
	}

	public class SavedGameMetadataUpdate
	{
		internal string description;

		public class Builder
		{
			string description;

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
			{
				// The played time is ignored in this stub, so saved slots record none, whereas the
				// real builder stores it in the metadata.
				return this;
			}

			public Builder WithUpdatedDescription(string description)
			{
				this.description = description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate { description = description };
			}
		}
	}

	/// <summary>Each slot is a file; its picker takes the newest slot.</summary>
	public class SavedGameClient
	{
		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
			public string Description { get; set; }

			public override string ToString()
			{
				return Filename;
			}
		}

		static string Folder { get { return Path.Combine(Application.persistentDataPath, "SavedGames"); } }

		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			Console.WriteLine("[PlayGames] " + uiTitle);
			FileInfo newest = Directory.Exists(Folder) ? new DirectoryInfo(Folder).GetFiles().OrderByDescending(file => file.LastWriteTimeUtc).FirstOrDefault() : null;
			// No picker appears here: the newest file is chosen at once, or an empty filename when
			// there is none and creating is allowed. The real call shows the Play Games selection
			// screen to the player.
			if (newest != null || showCreateSaveUI)
			{
				callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = newest == null ? string.Empty : newest.Name });
			}
			else
			{
				callback(SelectUIStatus.UserClosedUI, null);
			}
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(Path.Combine(Folder, metadata.Filename), updatedBinaryData);
			callback(SavedGameRequestStatus.Success, new Metadata { Filename = metadata.Filename, Description = updateForMetadata.description });
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			completedCallback(SavedGameRequestStatus.Success, File.ReadAllBytes(Path.Combine(Folder, metadata.Filename)));
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly SavedGameClient savedGameClient = new SavedGameClient();
		readonly LocalUser user = new LocalUser();

		class LocalUser : ILocalUser
		{
			public bool authenticated;

			public void Authenticate(Action<bool> callback)
			{
				// Sign-in always succeeds here without any prompt, while the real service can fail
				// and pass false.
				authenticated = true;
				Console.WriteLine("[PlayGames] signed in");
				callback(true);
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform();
		}

		/// <summary>Makes Play Games the active Social platform.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return user; } }

		public SavedGameClient SavedGame { get { return savedGameClient; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("[PlayGames] achievement " + achievementID + " " + progress + "%" + (user.authenticated ? string.Empty : " refused: not signed in"));
			callback(user.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("[PlayGames] score " + score + " to " + board + (user.authenticated ? string.Empty : " refused: not signed in"));
			callback(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("[PlayGames] the achievement board opens");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Console.WriteLine("[PlayGames] the leaderboard " + leaderboardId + " opens");
		}

		public void SignOut()
		{
			user.authenticated = false;
			Console.WriteLine("[PlayGames] signed out");
		}
	}
}
