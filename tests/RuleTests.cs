/*
 * Exercises game rules through the shared test base, where each test seeds saved values with
 * DataUtil, drives the game with Do commands or reflective Call, Field and SetField on the game
 * manager, and then asserts on saved data, UI objects, laid tiles or the Output log. Steps run in
 * order within a test, such as starting a game before clicking Play, and one test puts the global
 * encryption password back in a finally block so later reads use the right key.
 */
using System;
using System.Collections;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void DataUtil_GivesDefaults_ForAMissingTag_AFileThePasswordCantOpen_AndATagOfAnotherType()
	{
		// With no tag written, each getter is expected to give its default: 0, an empty string and
		// false.
		Assert.Equal(0, DataUtil.GetBest());
		Assert.Equal(string.Empty, DataUtil.GetSelectCharactorName());
		Assert.False(DataUtil.GetCharactor("5"));
		DataUtil.SetTotalGold(9);
		// Keep the real password so the finally block can restore it; otherwise every later read
		// in the run would use the wrong key.
		string password = ES2GlobalSettings.defaultEncryptionPassword;
		ES2GlobalSettings.defaultEncryptionPassword = "another password";
		try
		{
			// Gold written under the real password can't be read with another one, and the read is
			// expected to give 0 instead of throwing.
			Assert.Equal(0, DataUtil.GetTotalGold());
		}
		finally
		{
			ES2GlobalSettings.defaultEncryptionPassword = password;
		}
		// Back on the real password the same file reads 9, so the failed read left the stored
		// value alone.
		Assert.Equal(9, DataUtil.GetTotalGold());
		DataUtil.SetBest(7);
		// The character tag named "Best" is expected to hold a bool where the best score's int
		// was, so GetBest meets another type and gives 0.
		DataUtil.SaveCharactor("Best", true);
		Assert.Equal(0, DataUtil.GetBest());
	}

	[Fact]
	public void DataLoad_LocksEveryEntryButTrue_AndTooFewFieldsThrowBeforeThePopup()
	{
		Do("wait 1");
		// Fields split on & and character flags on |; only the exact text "True" unlocks, so entry
		// 2 ("true"), entry 3 ("1") and entry 4 ("False") stay locked.
		GooglePlayGame.Instance.DataLoad("5&6&0&True|true|1|False|True|True|True|True|True|True|True|True|True|True|True|True");
		Assert.True(DataUtil.GetCharactor("1") && DataUtil.GetCharactor("16"));
		Assert.False(DataUtil.GetCharactor("2") || DataUtil.GetCharactor("3") || DataUtil.GetCharactor("4"));
		UIManager ui = Gm.GetComponent<UIManager>();
		// Hide the popup first so the later check can tell whether the failing load ever reached
		// it.
		ui.PopupUI.SetActive(false);
		// "8&9" lacks the character field, so the load throws, yet best 8 is already stored, so
		// fields are applied in order before the failure.
		Assert.ThrowsAny<Exception>(() => GooglePlayGame.Instance.DataLoad("8&9"));
		Assert.False(ui.PopupUI.activeSelf);
		Assert.Equal(8, DataUtil.GetBest());
	}

	[Fact]
	public void Coin_IsWorthTheScoreOverFiftyRoundedUp()
	{
		StartGame(1);
		Do("click Play");
		// The score counts the step before the coin is valued: 50 gives ceil(50/50) = 1, then 51
		// gives 2, and the saved gold sums to 3.
		Gm.score.text = "49";
		Call(Gm, "CreateGold", Tile(1));
		Do("press Right");
		Assert.Equal("+1", Gm.SaveGoldLabelObj.GetComponent<UILabel>().text);
		Call(Gm, "CreateGold", Tile(1));
		Do("press Right");
		Assert.Equal("+2", Gm.SaveGoldLabelObj.GetComponent<UILabel>().text);
		Assert.Equal(3, DataUtil.GetSaveGold());
	}

	[Fact]
	public void LevelBalance_OnEveryTenthPoint_TakesOffSteps_OfTwentyFiveTenAndOneThousandths()
	{
		StartGame(1);
		// Sets the gap timer and score text, runs LevelBalance by reflection and reads the timer
		// back.
		Func<float, string, float> balance = (seconds, score) =>
		{
			SetField(Gm, "removeGroundSec", seconds);
			Gm.score.text = score;
			Call(Gm, "LevelBalance");
			return (float)Field(Gm, "removeGroundSec");
		};
		// 0.6 loses 0.025, 0.5 loses 0.01, 0.2 and 0.157 lose 0.001, 0.156 stays, and score 11,
		// not a tenth point, changes nothing.
		Assert.Equal(0.575, balance(0.6f, "10"), 4);
		Assert.Equal(0.49, balance(0.5f, "20"), 4);
		Assert.Equal(0.199, balance(0.2f, "30"), 4);
		Assert.Equal(0.156, balance(0.157f, "40"), 4);
		Assert.Equal(0.156, balance(0.156f, "50"), 4);
		Assert.Equal(0.6, balance(0.6f, "11"), 4);
	}

	[Fact]
	public void Course_AfterTileTen_HasGapsNeverTwoInARow_CoinsBoostsAndTurns()
	{
		StartGame(1);
		Do("click Play");
		Gm.score.text = "120";
		// Only the first MoveNext of each coroutine runs, which lays one tile per call.
		for (int i = 0; i < 1000; i++)
		{
			((IEnumerator)Call(Gm, "CreateGround")).MoveNext();
		}
		GroundManager[] tiles = Tiles.Cast<GameObject>().Select(tile => tile.GetComponent<GroundManager>()).ToArray();
		bool[] solid = tiles.Select(tile => tile.GetComponent<MeshRenderer>().enabled).ToArray();
		Assert.All(solid.Take(10), Assert.True);
		// Of the 990 tiles after the first ten, 100 to 300 must be gaps, a range wide enough for
		// the randomness.
		Assert.InRange(solid.Skip(10).Count(s => !s), 100, 300);
		// Starts at 11 so both i and i - 1 lie past the ten solid starting tiles.
		Assert.DoesNotContain(Enumerable.Range(11, solid.Length - 11), i => !solid[i] && !solid[i - 1]);
		Assert.Contains(tiles, tile => tile.isGold);
		Assert.Contains(tiles, tile => tile.isLight);
		Assert.True(tiles.Select(tile => tile.groundDirection).Distinct().Count() > 1);
	}

	[Fact]
	public void Tutorial_LaysItsFixedGaps_AndTakesOnlyTheGuidedButton()
	{
		StartGame(0);
		Do("click Play", "press Left");
		// A Left press that isn't the guided button scores nothing.
		Assert.Equal(0, Score);
		// Lay tiles until the counter reaches 29, enough to cover every fixed gap up to ground25.
		while ((int)Field(Gm, "groundCount") < 29)
		{
			((IEnumerator)Call(Gm, "CreateGround")).MoveNext();
		}
		Assert.Equal(new[] { "ground6", "ground13", "ground17", "ground20", "ground25" },
			Tiles.Cast<GameObject>().Where(tile => !tile.GetComponent<MeshRenderer>().enabled).Select(tile => tile.name));
		Assert.DoesNotContain(Tiles.Cast<GameObject>(), tile => tile.GetComponent<GroundManager>().isGold || tile.GetComponent<GroundManager>().isLight);
		// After four steps the guide asks for Left, so the fifth Right is ignored and the score
		// stays 4.
		Do("press Right", "press Right", "press Right", "press Right");
		Assert.True(Gm.LeftGuide.activeSelf);
		Do("press Right");
		Assert.Equal(4, Score);
	}

	[Fact]
	public void UnlockPrice_IsTheLabelAfterItsFirstLetter_AndGoldEqualToItIsEnough()
	{
		DataUtil.SetTotalGold(400);
		Do("wait 1");
		// Only the text after the first letter is read, so "X400" costs 400, equal to the gold
		// held.
		Cm.WrapContent.transform.GetChild(5).FindChild("price").GetComponent<UILabel>().text = "X400";
		Do("select 5");
		Assert.True(Cm.UnlockButton.activeSelf);
	}

	[Fact]
	public void RunAchievements_EachThresholdReachedIsReported_AndTheOnesAboveAreNot()
	{
		DataUtil.SetBest(300);
		DataUtil.SetTotalScore(9997);
		StartGame(98);
		Do("click Play", "press Right", "press Right");
		// A disabled renderer makes tile 1 a gap, so the next step ends the run.
		Tile(1).GetComponent<MeshRenderer>().enabled = false;
		Do("press Right", "wait 3");
		Assert.Contains("GAMES50", Output);
		Assert.DoesNotContain("GAMES100", Output);
		Assert.Contains("SCORE50", Output);
		Assert.Contains("SCORE100", Output);
		Assert.Contains("SCORE300", Output);
		Assert.DoesNotContain("SCORE600", Output);
		Assert.Contains("TOTAL5000", Output);
		Assert.Contains("TOTAL10000", Output);
		Assert.DoesNotContain("TOTAL30000", Output);
		Assert.DoesNotContain("ReportScore", Output);
	}

	[Fact]
	public void CharacterAchievements_TheTenthCharacterReportsFiveAndTen_AndNotSixteen()
	{
		DataUtil.SetTotalGold(5000);
		// Unlocking one more makes ten characters, past the five and ten marks but short of
		// sixteen.
		DataUtil.SetCharactorCount(9);
		Do("wait 1", "select 1", "click Unlock");
		Assert.Contains("CHARACTER5", Output);
		Assert.Contains("CHARACTER10", Output);
		Assert.DoesNotContain("CHARACTER16", Output);
	}

	[Fact]
	public void ShareAchievements_TheTenthShareUnlocksShareTen()
	{
		// From eight, the first share makes nine and reports nothing; the second reaches ten.
		DataUtil.SetShareCount(8);
		Do("wait 1", "send AndroidPluginManager CallUnity_ShareAchievement");
		Assert.DoesNotContain("SHARE", Output);
		Do("send AndroidPluginManager CallUnity_ShareAchievement");
		Assert.Contains("SHARE10", Output);
		Assert.DoesNotContain("SHARE20", Output);
	}

	[Fact]
	public void Background_SantaStartsNoCloudLoop_AndPenguinNoObjectLoop()
	{
		void Expect(string name, Color color, string ground, int particles, string[] sky)
		{
			DataUtil.SetSelectCharactorName(name);
			EngineLoop.Boot("Intro");
			Do("wait 1");
			BackGroundManager background = Gm.GetComponent<BackGroundManager>();
			Assert.Equal(color, background.bg.color);
			Assert.Equal(ground, Gm.GroundMaterial.name);
			// Exactly one of the five particle objects, the one at index particles, may be active.
			Assert.Equal(Enumerable.Range(0, 5).Select(i => i == particles), background.particleArray.Select(p => p.activeSelf));
			Assert.Equal(sky, background.UIRoot3DBG.transform.Cast<Transform>().Select(child => child.name.StartsWith("Cloud") ? "Cloud" : child.name));
		}
		Expect("SANTA", Constants.ColorNightBG, "GroundMeterialWhite", 1, new[] { "STAR", "LOVE" });
		Expect("PENGUIN", Color.white, "GroundMeterialBlue", 4, new[] { "Cloud" });
	}

	[Fact]
	public void CloudSave_AFailedWriteOrRead_ShowsFail_AndChangesNoProgress()
	{
		DataUtil.SetBest(40);
		Do("wait 1");
		UIManager ui = Gm.GetComponent<UIManager>();
		GooglePlayGame.Instance.SavedGameWritten(SavedGameRequestStatus.BadInputError, null);
		Assert.Equal("SAVE FAIL", ui.PopupLabel.text);
		ui.PopupUI.SetActive(false);
		// The slot is a full valid payload, so best staying 40 rather than becoming 5 shows the
		// failed status alone blocks the load.
		GameData slot = new GameData("slot") { Data = "5&6&0&" + string.Join("|", Enumerable.Repeat("True", 16)) };
		GooglePlayGame.Instance.SavedGameLoaded(SavedGameRequestStatus.BadInputError, slot.ToBytes());
		Assert.Equal("LOAD FAIL", ui.PopupLabel.text);
		Assert.True(ui.PopupUI.activeSelf);
		Assert.Equal(40, DataUtil.GetBest());
	}
}
