// GooglePlayGames BEGIN
using UnityEngine;
using System;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
// GooglePlayGames END
public class GooglePlayGame : MonoBehaviour {

    // String Achievement & Leaderborad
    public string leaderboard = "LEADERBOARD_ID_PLACEHOLDER"; // 나의 전설이 된 최고 달리기
    /// <summary>
    /// The achievement and leaderboard IDs are public fields, so the Inspector can set them.
    /// Passing one of these IDs to unAchievement reports it at 100 percent progress.
    /// </summary>
    public string Games50 = "ACHIEVEMENT_GAMES50_ID_PLACEHOLDER"; // 50??
    public string Games100 = "ACHIEVEMENT_GAMES100_ID_PLACEHOLDER"; // 100??
    public string Games1000 = "ACHIEVEMENT_GAMES1000_ID_PLACEHOLDER"; // 1000??
    public string Games5000 = "ACHIEVEMENT_GAMES5000_ID_PLACEHOLDER"; // 5000??
    public string Score50 = "ACHIEVEMENT_SCORE50_ID_PLACEHOLDER"; // 50점
    public string Score100 = "ACHIEVEMENT_SCORE100_ID_PLACEHOLDER"; // 100점
    public string Score300 = "ACHIEVEMENT_SCORE300_ID_PLACEHOLDER"; // 300점
    public string Score600 = "ACHIEVEMENT_SCORE600_ID_PLACEHOLDER"; // 600점
    public string Character5 = "ACHIEVEMENT_CHARACTER5_ID_PLACEHOLDER"; // 5명
    public string Character10 = "ACHIEVEMENT_CHARACTER10_ID_PLACEHOLDER"; // 10명
    public string Character16 = "ACHIEVEMENT_CHARACTER16_ID_PLACEHOLDER"; // 16명
    public string Total5000 = "ACHIEVEMENT_TOTAL5000_ID_PLACEHOLDER"; // 5000g
    public string Total10000 = "ACHIEVEMENT_TOTAL10000_ID_PLACEHOLDER"; // 10000g
    public string Total30000 = "ACHIEVEMENT_TOTAL30000_ID_PLACEHOLDER"; // 30000g
    public string Share10 = "ACHIEVEMENT_SHARE10_ID_PLACEHOLDER"; // 10번
    public string Share20 = "ACHIEVEMENT_SHARE20_ID_PLACEHOLDER"; // 20번
    public string Share30 = "ACHIEVEMENT_SHARE30_ID_PLACEHOLDER"; // 30번

    /// <summary>
    /// Only SetGM assigns this. The save and load callbacks dereference it to reach UIManager, so
    /// SetGM must run before any save or load finishes.
    /// </summary>
    GameManager gm;
    Action<bool> mAuthCallback;

    public void SetGM(GameManager _gm) {
        gm = _gm;
    }

    /// <summary>
    /// Set in Awake. Until Awake runs, Instance logs an error but still returns null.
    /// </summary>
    private static GooglePlayGame instance = null;
    public static GooglePlayGame Instance {
        get {
            if (instance == null) {
                Debug.LogError("cSingleton == null");
            }
            return instance;
        }
    }

    private void Awake() {
        // Awake sets the singleton and keeps the object across scene loads. InitConfig runs before
        // Activate so that Play Games is configured with saved games enabled before it becomes
        // Social.Active. Every later cast of Social.Active to PlayGamesPlatform depends on that.
        instance = this;
        DontDestroyOnLoad(this);

        InitConfig(); // Initialize the game client.
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Shared by the save and load callbacks. Data holds the payload string and State holds
    /// progress text. A successful load replaces the whole object.
    /// </summary>
    GameData slot0;

    public void SetSlot0(GameData _slot0) {
        slot0 = _slot0;
    }

    private void InitConfig() {
        // Starts with a fresh GameData so that SaveButton and SavedGameOpened can write to slot0
        // before any load has happened.
        SetSlot0(new GameData("New Game"));
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
    }

    #region Login Logout

    public void Login() {
        // The outcome is kept through DataUtil.SetGoogleLogin as 1 for success and 0 for failure.
        // ShowLeaderBoard and ShowAchievementBoard write the same flag.
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                DataUtil.SetGoogleLogin(1);
                Debug.Log("Login OK");
            }
            else {
                DataUtil.SetGoogleLogin(0);
                Debug.Log("Login fail");
            }
        });
    }
    #endregion Login Logout

    #region Achievement & Leaderborad
    /// <summary>
    /// Unlock achievement
    /// </summary>
    /// <param name="achievement"></param>
    public void unAchievement(string achievement) {
        // Progress 100.0 unlocks the achievement outright. The result is only logged.
        Social.ReportProgress(achievement, 100.0, (bool success) => {
            if (success) {
                Debug.Log("unAchievement");
            }
            else {
                Debug.Log("unAchievement fail");
            }
        });
    }

    // Report to Leaderborad
    public void ReportScore(long score) {
        // Posts to the leaderboard ID in the leaderboard field. A failure is only logged and not
        // retried.
        Social.ReportScore(score, leaderboard, (bool success) => {
            if (success) {
                // handle success or failure
                Debug.Log("ReportScore:" + score);
            }
            else {
                Debug.Log("ReportScore fail");
            }
        });
    }
    #endregion Achievement & Leaderborad

    #region UI Command
    /// <summary>
    /// Show LeaderBoard
    /// </summary>
    public void ShowLeaderBoard() {
        // Authenticates again before every display. The leaderboard UI opens only on success, and
        // a failure only updates the flag and logs.
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                DataUtil.SetGoogleLogin(1);
                ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard);
            }
            else {
                DataUtil.SetGoogleLogin(0);
                Debug.Log("Login fail");
            }
        });
    }

    /// <summary>
    /// Show AchievementBoard
    /// </summary>
    public void ShowAchievementBoard() {
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                DataUtil.SetGoogleLogin(1);
                Social.ShowAchievementsUI();
            }
            else {
                DataUtil.SetGoogleLogin(0);
                Debug.Log("Login fail");
            }
        });
    }

    /// <summary>
    /// Logout
    /// </summary>
    public void Logout() {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }
    #endregion UI Command

    #region BackUp
    Texture2D mScreenImage;
    bool mSaving;

    /// <summary>
    /// Builds "best&amp;gold&amp;ads&amp;c1|...|cN". For example, with best 120, gold 4500, ads 1
    /// and three characters returning True, False, True, the result is
    /// "120&amp;4500&amp;1&amp;True|False|True". DataLoad splits the string on the same separators.
    /// </summary>
    public string SaveDataInit() {

        string allCharacter = string.Empty;

        for (int i = 1; i <= DataUtil.CharactorCount; i++) {
            allCharacter += DataUtil.GetCharactor(i.ToString());
            // No separator follows the last character. The split in DataLoad then yields exactly
            // CharactorCount entries, matching its eachchar[i-1] indexing.
            if (i != DataUtil.CharactorCount)
                allCharacter += "|";
        }

        string saveData = DataUtil.GetBest().ToString() + "&" + DataUtil.GetTotalGold().ToString() + "&" + DataUtil.GetAds() + "&" +allCharacter;

        Debug.Log("str:" + saveData);
        return saveData;
    }
    /// <summary>
    /// Save In GooglePlayGame
    /// </summary>
    public void SaveButton() {
        // slot0.Data 가 진행상태를 가지고있다
        slot0.Data = SaveDataInit();

        // The flag must be set before the picker opens, because SavedGameSelected and
        // SavedGameOpened both branch on it. The picker shows up to 100 saves and, for saving,
        // offers create and delete.
        mSaving = true;
        ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Save game progress", 100, true, true, SavedGameSelected);
    }

    /// <summary>
    /// Load In GooglePlayGame
    /// </summary>
    public void LoadButton() {
        // Loading clears the flag and opens the picker without create or delete options, so only
        // an existing save can be chosen.
        mSaving = false;
        ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select game to load", 100, false, false, SavedGameSelected);
    }

    public void SavedGameSelected(SelectUIStatus status, ISavedGameMetadata game) {
        // Only an actual selection continues. Any other status is logged as a warning and nothing
        // is opened.
        if (status == SelectUIStatus.SavedGameSelected) {
            // handle selected game save
            String filename = game.Filename;

            Debug.Log("opening saved game:  " + game);
            if (mSaving) {
                // if we are saving and the_name is null, we need to have
                // one to save to, so just create one
                if (filename == null || filename.Length == 0) {
                    // A filename is made up only when saving, from DateTime.Now.ToBinary(). When
                    // loading, an empty filename is passed on unchanged.
                    filename = "save" + DateTime.Now.ToBinary();
                }
            }


            // State only records progress text. The open call below settles conflicts by keeping
            // the version with the longest playtime, the value that saving writes from
            // slot0.TotalPlayingTime.
            if (mSaving) {
                slot0.State = ("Saving to " + filename);
            }
            else {
                slot0.State = ("Loading from " + filename);
            }

            //** 이름에 맞는 저장파일을 열거나 새게임을 연다 or 연결함
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(filename,
                    DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }
        else {
            Debug.LogWarning("Error selecting save game: " + status);
        }
    }

    public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
        // After a successful open, saving commits slot0's bytes while loading reads the binary
        // data. Any failure is only logged, with no popup.
        if (status == SavedGameRequestStatus.Success) {
            if (mSaving) {
                slot0.State = ("Opened, now writing");
                Debug.Log("Saving to " + game);
                // Serializes slot0, whose Data SaveButton filled just before the picker opened.
                byte[] data = slot0.ToBytes();
                TimeSpan playedTime = slot0.TotalPlayingTime;

                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                // The metadata carries the playtime used for conflict resolution and a description
                // stamped with the current local time.
                builder = builder.WithUpdatedPlayedTime(playedTime)
                .WithUpdatedDescription("Saved Game at " + DateTime.Now);

                SavedGameMetadataUpdate updatedMetadata = builder.Build();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, data, SavedGameWritten);
            }
            else {
                slot0.State = ("Opened, reading...");
                // display the image and data to the screen
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
            }
        }
        else {
            Debug.LogWarning("Error opening game: " + status);
        }
    }

    public void DataLoad(string str) {
        // At least four '&' fields are required. The first three go through int.Parse, which
        // throws on text that is not a number.
        string[] fields = str.Split('&');
        DataUtil.SetBest(int.Parse(fields[0]));
        DataUtil.SetTotalGold(int.Parse(fields[1]));
        DataUtil.SetAds(int.Parse(fields[2]));

      string[] eachchar =  fields[3].Split('|');
        for (int i = 1; i <= DataUtil.CharactorCount; i++) {

            // Only the exact string "True" unlocks a character, and any other value saves false.
            // eachchar needs at least CharactorCount entries or the indexing fails.
            if (eachchar[i-1] == "True")
            {
                DataUtil.SaveCharactor(i.ToString(), true);
            }
            else
            {
                DataUtil.SaveCharactor(i.ToString(), false);
            }
        }

        // The result is reported through the UIManager on gm's GameObject, and isLoadData is set
        // so other code can see that a load happened.
        gm.GetComponent<UIManager>().PopupLabel.text = "LOAD SUCEESS";
        gm.GetComponent<UIManager>().PopupUI.SetActive(true);
        gm.GetComponent<UIManager>().isLoadData = true;

    }

    public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data) {
        // Build Data
        if (status == SavedGameRequestStatus.Success) {
            // handle reading or writing of saved game.
            Debug.Log("SaveGameLoaded, success=" + status);
            // slot0 becomes the deserialized object, so a later save starts from the loaded
            // GameData.
            slot0 = GameData.FromBytes(data);
            Debug.Log("SaveGameLoaded, data=" + slot0.Data);
            DataLoad(slot0.Data);
        }
        else {
            // A read failure shows a popup, but an earlier open failure in SavedGameOpened does
            // not.
            Debug.LogWarning("Error reading game: " + status);
            gm.GetComponent<UIManager>().PopupLabel.text = "LOAD FAIL";
            gm.GetComponent<UIManager>().PopupUI.SetActive(true);
        }
    }

    public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            // Success updates State and shows a popup. Failure shows a failure popup and leaves
            // State at "Opened, now writing".
            Debug.Log("Game " + game.Description + " written");
            slot0.State = "Saved!";
            gm.GetComponent<UIManager>().PopupLabel.text = "SAVE SUCEESS";
            gm.GetComponent<UIManager>().PopupUI.SetActive(true);
        }
        else {
            Debug.LogWarning("Error saving game: " + status);

            gm.GetComponent<UIManager>().PopupLabel.text = "SAVE FAIL";
            gm.GetComponent<UIManager>().PopupUI.SetActive(true);
        }
    }
    #endregion BackUp
}
