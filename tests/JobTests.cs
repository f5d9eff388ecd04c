using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, driven through the start's scenes and commands.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void Launch_SignsIn_SetsFirstGame_AndLoadsGameSceneAfterOneSecond()
	{
		// 0.9 s is short of the one-second load, so sign-in and the first-game flag are already
		// saved while no GM exists; 0.2 s more brings the total to 1.1 s, past the load.
		EngineLoop.Run(0.9f);
		Assert.Equal(1, DataUtil.GetGoogleLogin());
		Assert.Equal(1, PlayerPrefs.GetInt("firstgame"));
		Assert.Null(GameObject.Find("GM"));
		EngineLoop.Run(0.2f);
		Assert.NotNull(GameObject.Find("GM"));
		Assert.Null(GameObject.Find("CIManager"));
		Assert.NotNull(GameObject.Find("GooglePlayGame"));
	}

	[Fact]
	public void GameScreen_ShowsBestAndScore_PlaysMusic_WiresHopButtons_AndStartsTheTutorial()
	{
		// Set before the load so the labels read them; with a fresh data folder and no StartGame,
		// no game has been played, so the tutorial is on.
		DataUtil.SetBest(12);
		DataUtil.SetScore(7);
		Do("wait 1");
		Assert.Equal("BEST 12", Gm.BestScoreLabel.text);
		Assert.Equal("SCORE 7", Gm.CurrentScoreLabel.text);
		Assert.Contains("[MasterAudio] play bg", Output);
		Assert.NotNull(Gm.RightButton.GetComponent<UIEventListener>().onPress);
		Assert.NotNull(Gm.LeftButton.GetComponent<UIEventListener>().onPress);
		Assert.True((bool)Field(Gm, "isHelp"));
		Assert.False(Gm.HelpButton.activeSelf);
	}

	[Fact]
	public void Play_ShowsTheRun_BuildsTileAndCharacter_UsesABoost_AndCountsTheGame()
	{
		// One stored boost and 49 games: Play spends the boost (1 to 0) and counts the 50th game,
		// which reports the 50-games achievement but not the 100 one.
		DataUtil.SetLight(1);
		StartGame(49);
		Do("click Play");
		Assert.False(Gm.UI2DUI.activeSelf);
		Assert.True(Gm.UI2DGUI.activeSelf && Gm.UI3D.activeSelf);
		Assert.Equal("ground1", ((GameObject)Tiles[0]).name);
		Assert.NotNull(Gm.UI3D.transform.FindChild("GIRL"));
		Assert.Equal(0, DataUtil.GetLight());
		Assert.True((bool)Field(Gm, "lightMoving"));
		Assert.Equal(50, DataUtil.GetTotalGames());
		Assert.Contains("achievement ACHIEVEMENT_GAMES50_ID_PLACEHOLDER", Output);
		Assert.DoesNotContain("GAMES100", Output);
	}

	[Fact]
	public void Hop_RightIsOneTile_LeftIsTwo_CoinGivesGold_BoostGivesTenHops_GapEndsTheRun()
	{
		// Score trace: right 0 to 1, left 1 to 3, right onto the coin 4, right onto the boost 5.
		StartGame(1);
		Do("click Play", "press Right");
		Assert.Equal(1, Score);
		Do("press Left");
		Assert.Equal(3, Score);
		Call(Gm, "CreateGold", Tile(1));
		Do("press Right");
		Assert.Equal(1, DataUtil.GetSaveGold());
		Call(Gm, "CreateLight", Tile(1));
		Do("press Right");
		Assert.True((bool)Field(Gm, "lightMoving"));
		RunUntil(() => !(bool)Field(Gm, "lightMoving"), 5);
		Do("wait 0.25");
		// Coins and boosts after tile 10 are random: each boost picked up adds ten hops.
		int boosts = Count("play fast");
		// With only the placed boost played, boosts is 1 and the score must be 15 or 16, the 5
		// reached by hand plus ten.
		Assert.InRange(Score, 5 + 10 * boosts, 6 + 10 * boosts);
		// The next tile becomes a gap, so this hop ends the run.
		Tile(1).GetComponent<MeshRenderer>().enabled = false;
		Do("press Right");
		Assert.True((bool)Field(Gm, "gameOver"));
		Assert.Contains("[MasterAudio] play die", Output);
	}

	[Fact]
	public void Course_KeepsEightTilesAhead_DropsTilesFromBehind_AndLosingTheOwnTileEndsTheRun()
	{
		StartGame(1);
		Do("click Play");
		// Eight tiles at the start, twelve after four hops: the runner's index 4 plus eight ahead.
		Assert.Equal(8, Tiles.Count);
		Do("press Right", "press Right", "press Right", "press Right");
		Assert.Equal(12, Tiles.Count);
		Assert.True((bool)Field(Gm, "isAutoGround"));
		// The run must outlast 4 more seconds and be over by 5.5, with currentCharactorIndex at
		// -1.
		Do("wait 4");
		Assert.False((bool)Field(Gm, "gameOver"));
		Do("wait 1.5");
		Assert.True((bool)Field(Gm, "gameOver"));
		Assert.Equal(-1, (int)Field(Gm, "currentCharactorIndex"));
	}

	[Fact]
	public void Tutorial_GuidesEveryHop_EndsAtThirty_AndTheHelpButtonStartsItAgain()
	{
		StartGame(0);
		Do("click Play");
		// Follows whichever guide is showing; the cap of 40 hops makes a tutorial that never ends
		// fail the asserts instead of looping forever.
		for (int hop = 0; hop < 40 && (bool)Field(Gm, "isHelp"); hop++)
		{
			Do(Gm.RightGuide.activeSelf ? "press Right" : "press Left");
		}
		Assert.InRange(Score, 30, 31);
		Assert.False(Gm.Guide.activeSelf);
		Assert.False((bool)Field(Gm, "gameOver"));
		Assert.InRange(Count("play longjump"), 5, 6);
		// Waits up to 15 s for the play button of the next round, then Help must turn the tutorial
		// back on.
		RunUntil(() => GameObject.Find("PlayButton") != null, 15);
		Do("click Play", "click Help");
		Assert.True((bool)Field(Gm, "isHelp"));
		Assert.False(Gm.HelpButton.activeSelf);
	}

	[Fact]
	public void SpeedBoostRun_AStoredBoostGivesAHundredHops_AndPickupsAddTen()
	{
		DataUtil.SetLight(1);
		StartGame(1);
		Do("click Play");
		// Four steps ahead, so the boost run started by the stored boost reaches it.
		Call(Gm, "CreateLight", Tile(4));
		RunUntil(() => !(bool)Field(Gm, "lightMoving"), 60);
		// The stored boost played at Play is one "play fast" too, so it is taken off; for example
		// 3 sounds give 2 pickups and a score of 120.
		int pickups = Count("play fast") - 1;
		Assert.True(pickups >= 1);
		Assert.Equal(100 + 10 * pickups, Score);
		Assert.False((bool)Field(Gm, "gameOver"));
		// The runner must end on an intact tile.
		Assert.True(Tile(0).GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void GameOver_SavesScreenshotAndResults_ReportsTheBest_AndReloadsTheScene()
	{
		DataUtil.SetTotalGold(5);
		DataUtil.SetTotalScore(10);
		StartGame(1);
		// Kept so the reload can be seen: after it, Gm finds a new GameManager.
		GameManager run = Gm;
		Do("click Play");
		Call(Gm, "CreateGold", Tile(1));
		// The coin on the next tile gives 5 + 1 = 6 total gold; the fatal third hop still counts,
		// so the score is 3, the total 10 + 3 = 13 and, from a best of 0, the best is 3.
		Do("press Right", "press Right");
		Tile(1).GetComponent<MeshRenderer>().enabled = false;
		Do("press Right");
		RunUntil(() => Gm != run, 4);
		EngineLoop.RunFrame();
		string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
		Assert.Equal(path, PlayerPrefs.GetString("file"));
		// The first four bytes of the PNG file signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(path).Take(4));
		Assert.Equal(6, DataUtil.GetTotalGold());
		Assert.Equal(3, DataUtil.GetScore());
		Assert.Equal(13, DataUtil.GetTotalScore());
		Assert.Equal(3, DataUtil.GetBest());
		Assert.Contains("[PlayGames] score 3 to LEADERBOARD_ID_PLACEHOLDER", Output);
		Assert.Equal("BEST 3", Gm.BestScoreLabel.text);
	}

	[Fact]
	public void NewBest_StarStandsOnTheTileAfterTheBest_AndPassingTheBestShowsTheBanner()
	{
		DataUtil.SetBest(3);
		StartGame(1);
		Do("click Play");
		GameObject star = (GameObject)Field(Gm, "star");
		// With a best of 3 the star's x matches Tiles[3]; three hops only tie the best, so the
		// unlock sound waits for the fourth.
		Assert.Equal(((GameObject)Tiles[3]).transform.localPosition.x, star.transform.localPosition.x);
		Do("press Right", "press Right", "press Right");
		Assert.DoesNotContain("play unlock", Output);
		Do("press Right");
		Assert.Contains("[MasterAudio] play unlock", Output);
		Assert.True(Gm.BestLabelObj.GetComponent<TweenAlpha>().enabled);
		Assert.NotNull(Gm.poolingSystem.transform.FindChild("STAR"));
		// The banner's STAR lasts under a second in the pooling system.
		Do("wait 1");
		Assert.Null(Gm.poolingSystem.transform.FindChild("STAR"));
	}

	[Fact]
	public void Carousel_LocksAndScrolls_SelectsUnlocked_AndOffersUnlockOnlyWhenGoldCoversThePrice()
	{
		// Character 3 is unlocked and selected, with 150 gold: item 1 shows the lock material,
		// item 2 has none and no price label.
		DataUtil.SaveCharactor("3", true);
		DataUtil.SetSelectCharactorIndex(2);
		DataUtil.SetTotalGold(150);
		Do("wait 2");
		Assert.Same(Cm.LockMaterial, VoxelMaterial(1));
		Assert.Null(VoxelMaterial(2));
		Assert.False(Cm.WrapContent.transform.GetChild(2).FindChild("price").GetComponent<UILabel>().enabled);
		Assert.Equal(-400, Cm.ScrollView.transform.localPosition.x, 0);
		BackGroundManager first = Gm.GetComponent<BackGroundManager>();
		// Cleared, so only the pick below can save it.
		DataUtil.SetSelectCharactorIndex(0);
		Do("select 2");
		Assert.Contains("[MasterAudio] play pick", Output);
		Assert.Equal("ELEPHANT", DataUtil.GetSelectCharactorName());
		Assert.Equal(2, DataUtil.GetSelectCharactorIndex());
		// The pick replaces the BackGroundManager, leaving exactly one new instance.
		BackGroundManager background = Assert.Single(Gm.gameObject.GetComponents<BackGroundManager>());
		Assert.NotSame(first, background);
		Assert.Equal(Constants.ColorBlueBG, background.bg.color);
		Assert.Equal("GroundMeterialGreen", Gm.GroundMaterial.name);
		// 150 gold covers item 1's price (100, as the unlock test shows) but not item 3's, so its
		// button is swapped for NotGold.
		Do("select 1");
		Assert.True(Cm.UnlockButton.activeSelf);
		Do("select 3");
		Assert.False(Cm.UnlockButton.activeSelf);
		Assert.True(Cm.NotGold.activeSelf);
	}

	[Fact]
	public void Unlock_TakesThePrice_SavesTheCharacter_CountsIt_TellsAndroid_AndRebuildsTheBackground()
	{
		DataUtil.SetTotalGold(1000);
		Do("wait 1", "select 1", "click Unlock");
		// 1000 - 100: MAN's price; the count of 2 includes the character owned from the start.
		Assert.Equal(900, DataUtil.GetTotalGold());
		Assert.True(DataUtil.GetCharactor("2"));
		Assert.Equal(2, DataUtil.GetCharactorCount());
		Assert.Contains("[Android] CallAndroid_CharacterBuy(MAN)", Output);
		Assert.Same(Cm.VoxelDiffuse, VoxelMaterial(1));
		Assert.False(Cm.UnlockButton.activeSelf);
		Assert.Equal("MAN", DataUtil.GetSelectCharactorName());
		Assert.Equal(Constants.ColorPurpleBG, Gm.GetComponent<BackGroundManager>().bg.color);
	}

	[Fact]
	public void BuySpeedBoost_TwoHundredGoldForOne_AndNoNoWhenGoldIsShort()
	{
		DataUtil.SetTotalGold(250);
		Do("wait 1", "select 1", "click Buy");
		// 250 - 200 for one boost.
		Assert.Equal(50, DataUtil.GetTotalGold());
		// The 50 left no longer covers MAN's price, so the unlock button gives way.
		Assert.False(Cm.UnlockButton.activeSelf);
		Assert.True(Cm.NotGold.activeSelf);
		Assert.Equal(1, DataUtil.GetLight());
		Assert.Equal("1", Cm.CurrentLightLabel.text);
		Assert.Contains("[Android] CallAndroid_CharacterBuy(light)", Output);
		// 50 is short of 200, so the second buy only plays nono and changes nothing.
		Do("click Buy");
		Assert.Contains("[MasterAudio] play nono", Output);
		Assert.Equal(1, DataUtil.GetLight());
		Assert.Equal(50, DataUtil.GetTotalGold());
	}

	[Fact]
	public void Background_GirlGetsTheBlueSky_PurpleGround_AndCloudsAndHeartsThatFlyAndGo()
	{
		DataUtil.SetSelectCharactorName("GIRL");
		Do("wait 1");
		BackGroundManager background = Gm.GetComponent<BackGroundManager>();
		// The GIRL sky color; the ground is a copy of the loaded purple material, not the asset
		// itself.
		Assert.Equal(new Color(150 / 255f, 181 / 255f, 1, 1), background.bg.color);
		Assert.Equal("GroundMeterialPurple", Gm.GroundMaterial.name);
		Assert.NotSame(Resources.Load("Material/GroundMeterialPurple"), Gm.GroundMaterial);
		Assert.Equal(new[] { true, false, false, false, false }, background.particleArray.Select(p => p.activeSelf));
		Transform sky = background.UIRoot3DBG.transform;
		Transform love = sky.FindChild("LOVE");
		Assert.NotNull(sky.FindChild("Cloud1") ?? sky.FindChild("Cloud2") ?? sky.FindChild("Cloud3") ?? sky.FindChild("Cloud4") ?? sky.FindChild("Cloud5") ?? sky.FindChild("Cloud6"));
		// Over two seconds the first heart moves to a greater z; seven seconds later the original
		// LOVE has left the sky and a new LOVE stands in its place.
		float z = love.GetChild(0).localPosition.z;
		Do("wait 2");
		Assert.True(love.GetChild(0).localPosition.z > z);
		Do("wait 7");
		Assert.DoesNotContain(sky.Cast<Transform>(), child => child == love);
		Assert.NotNull(sky.FindChild("LOVE"));
	}

	[Fact]
	public void SavedProgress_IsReadBackByANewStart()
	{
		DataUtil.SetTotalGold(1234);
		// Above the int maximum of 2147483647, so the total score must come back as a long.
		DataUtil.SetTotalScore(5000000000L);
		DataUtil.SetSelectCharactorName("PANDA");
		DataUtil.SaveCharactor("7", true);
		// A second boot must read all four values back from the persistent folder.
		EngineLoop.Boot("Intro");
		Assert.Equal(1234, DataUtil.GetTotalGold());
		Assert.Equal(5000000000L, DataUtil.GetTotalScore());
		Assert.Equal("PANDA", DataUtil.GetSelectCharactorName());
		Assert.True(DataUtil.GetCharactor("7"));
	}

	[Fact]
	public void PlayGamesBoards_SignInAgainAndOpen_AndLogoutSignsOut()
	{
		Do("wait 1");
		// Cleared before each board, so each click must sign in again.
		DataUtil.SetGoogleLogin(0);
		Do("click Leaderboard");
		Assert.Equal(1, DataUtil.GetGoogleLogin());
		Assert.Contains("[PlayGames] the leaderboard LEADERBOARD_ID_PLACEHOLDER opens", Output);
		DataUtil.SetGoogleLogin(0);
		Do("click Achievements");
		Assert.Equal(1, DataUtil.GetGoogleLogin());
		Assert.Contains("[PlayGames] the achievement board opens", Output);
		Do("click Logout");
		// After logout this call is expected to print its failure.
		GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Games50);
		Assert.Contains("unAchievement fail", Output);
	}

	[Fact]
	public void CloudSave_WritesTheProgressToASlot_AndLoadReadsItBack()
	{
		DataUtil.SetBest(40);
		DataUtil.SetTotalGold(700);
		DataUtil.SetAds(1);
		DataUtil.SaveCharactor("3", true);
		Do("wait 1", "click Save");
		Assert.Equal("SAVE SUCEESS", Gm.GetComponent<UIManager>().PopupLabel.text);
		Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "SavedGames")));
		DataUtil.SetBest(0);
		DataUtil.SetTotalGold(0);
		DataUtil.SetAds(0);
		// Cleared before the load; character 1 comes back with the others though it was never
		// saved here, while 2 stays locked.
		DataUtil.SaveCharactor("3", false);
		Do("click Load");
		Assert.Equal(40, DataUtil.GetBest());
		Assert.Equal(700, DataUtil.GetTotalGold());
		Assert.Equal(1, DataUtil.GetAds());
		Assert.True(DataUtil.GetCharactor("1") && DataUtil.GetCharactor("3") && !DataUtil.GetCharactor("2"));
		UIManager ui = Gm.GetComponent<UIManager>();
		Assert.Equal("LOAD SUCEESS", ui.PopupLabel.text);
		Assert.True(ui.PopupUI.activeSelf && ui.isLoadData);
	}

	[Fact]
	public void AndroidCallsOut_EachReachesTheActivityWithItsArgument()
	{
		Do("wait 1");
		string[] calls = { "UnityADS_Unity", "Share_Unity", "Recommand_Unity", "Store_Unity", "Purchase", "AdsRemove",
			"FullScreenADFunc", "AdShow", "CharacterBuy", "LightBuy" };
		foreach (string call in calls)
		{
			// The logged name drops "_Unity": "Share_Unity" must print "[Android]
			// CallAndroid_Share(arg-Share_Unity)".
			Do("send AndroidPluginManager CallAndroid_" + call + " arg-" + call);
			Assert.Contains("[Android] CallAndroid_" + call.Replace("_Unity", string.Empty) + "(arg-" + call + ")", Output);
		}
	}

	[Fact]
	public void AndroidRepliesIn_RewardFileNamePriceCountryShare_AndOnlyABillingCallRemovesAds()
	{
		PlayerPrefs.SetString("file", "shot.png");
		// A reward on a fresh folder brings the gold from 0 to 200.
		Do("wait 1", "send AndroidPluginManager CallUnity_RewordOK");
		Assert.Equal(200, DataUtil.GetTotalGold());
		Assert.Equal("+200 GOLD", Gm.GetComponent<UIManager>().PopupLabel.text);
		// The argument x is ignored; the saved file name is passed on.
		Do("send AndroidPluginManager CallUnity_FileName x");
		Assert.Contains("[Android] CallAndroid_FileName(shot.png)", Output);
		Do("send AndroidPluginManager CallUnity_SetPriceInfo $0.99", "send AndroidPluginManager CallUnity_Country KR");
		Assert.Equal("$0.99", DataUtil.GetInAppPrice());
		Assert.Equal("KR", DataUtil.GetCountry());
		Do("send AndroidPluginManager CallUnity_ShareAchievement");
		Assert.Equal(1, DataUtil.GetShareCount());
		// Through the send command ads stay at 0; only the direct SendMessage below sets them to
		// 1.
		Do("send AndroidPluginManager CallUnity_PurchaseSuccess ads");
		Assert.Equal(0, DataUtil.GetAds());
		GameObject.Find("AndroidPluginManager").SendMessage("CallUnity_PurchaseSuccess", "ads");
		Assert.Equal(1, DataUtil.GetAds());
		Assert.Contains("[Android] CallAndroid_AdsRemove(1)", Output);
		Assert.Equal("ADS REMOVED", Gm.GetComponent<UIManager>().PopupLabel.text);
	}
}
