/*
 * Drives the game through GameHost's scripted taps and waits, and checks the rendered text screens
 * for the pack list, level list, win flow, daily puzzle and progress rules. The helpers work
 * together: Words reads a level's word list from the level manager, Win passes it to Board.Solve
 * so the open level is solved, and PlayFromList opens a level from the list. Each test begins with
 * GameHost.Start. The last two tests call Player and LevelMgr directly instead of tapping, and set
 * the top level through AY_Data's "apprecorder" Level value.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	static string[] Words(string table, int n)
	{
		// Looks up level n in the given table and turns the children of its "words" node into a
		// string array, so Win solves the level with exactly the words its data holds.
		return GameApp.levelMgr.GetLevelInfo(table, n)["words"].Children.Select(w => w.Value).ToArray();
	}

	// Opens level n of the pack from the level list and closes the first-play help.
	static string PlayFromList(int n, bool first = false)
	{
		GameHost.Do("tap LevelItem_Level " + n, "wait 1");
		// The help dialog is closed only when first is true; otherwise Do is called with no
		// commands and just returns the screen as it stands.
		return first ? GameHost.Do("tap btn_Close") : GameHost.Do();
	}

	/// <summary>
	/// Returns the screen that Board.Solve leaves, which is the win panel or dialog the tests
	/// check.
	/// </summary>
	static string Win(string table, int n)
	{
		return Board.Solve(Words(table, n));
	}

	[Fact]
	public void PackListShowsProgressLocksAndComingSoonAndOpensAPack()
	{
		GameHost.Start();
		string screen = GameHost.Do("tap btn_Close", "tap btn_MainLevel");
		Assert.Contains("Starter\n  3x3  27\n  1/3", screen);
		Assert.Contains("Garden\n  4x4  47", screen);
		Assert.Contains("More packs coming soon", screen);
		// Only open entries are tappable: the list names Starter and the coming-soon entry but not
		// Garden.
		Assert.Contains("tap: btn_Home, PackItem_Starter, PackItem_coming soon\n", screen);
		screen = GameHost.Do("tap PackItem_Starter");
		Assert.Contains("[SubLevelScreen]\n  Back\n  Starter", screen);
	}

	[Fact]
	public void PackBoardsGroupPacksAndOpenOne()
	{
		GameHost.Start();
		// Swaps the prefab for the pack screen so the grouped board layout is built instead of the
		// plain list.
		ViewPrefabs.SetPackScreen("PackWithBoardScreen");
		// The open home screen was made before the change: go round to a new one.
		string screen = GameHost.Do("tap btn_Close", "tap btn_MainLevel", "tap btn_Home", "tap btn_MainLevel");
		Assert.Contains("[PackWithBoardScreen]\n  Back\n  Beginner\n  Starter\n  0/3\n  Garden\n  Explorer\n  Ocean\n", screen);
		// Boards are tappable next to the one open pack item, while Garden and Ocean appear only
		// as text.
		Assert.Contains("tap: btn_Home, PackBoard_Beginner, PackItem_Starter, PackBoard_Explorer, PackBoard_coming soon\n", screen);
		Assert.Contains("[SubLevelScreen]", GameHost.Do("tap PackItem_Starter"));
		Assert.Contains("[PackWithBoardScreen]", GameHost.Do("tap btn_Back"));
	}

	[Fact]
	public void LevelListShowsSolvedHintsUsedAndLocksAndPlaysALevel()
	{
		GameHost.Start();
		GameHost.Do("tap btn_Close", "tap btn_MainLevel", "tap PackItem_Starter");
		PlayFromList(1, true);
		// A hint is used before solving so the list can show the hint count against level 1.
		GameHost.Do("tap btn_Hint");
		Win("levels", 1);
		// Waiting 3 seconds lets the win sequence finish before going back to the list.
		string screen = GameHost.Do("wait 3", "tap btn_Back");
		Assert.Contains("Level 1\n  solved   1 hint used\n  Level 2\n  not solved\n  Level 3\n  not solved\n", screen);
		// Level 3 is listed but not tappable, because solving level 1 unlocks only level 2.
		Assert.Contains("tap: btn_Back, LevelItem_Level 1, LevelItem_Level 2\n", screen);
		Assert.Contains("Starter - 2", PlayFromList(2));
	}

	[Fact]
	public void WinningLevelsMovesOnThroughThePackScreenAndItsShareRewards()
	{
		GameHost.Start();
		GameHost.Do("tap btn_Close", "tap btn_MainLevel", "tap PackItem_Starter");
		PlayFromList(1, true);
		string screen = Win("levels", 1);
		Assert.Contains("10 points in the STARTER pack\n  Score: 0\n  Next\n  tap: btn_AfterWinSub\n", screen);
		Assert.Contains("Starter - 2", GameHost.Do("tap btn_AfterWinSub", "wait 2"));
		Win("levels", 2);
		GameHost.Do("wait 3");
		// The last level's win screen is joined with the screen after the wait, because the
		// pack-finished panel appears only after waiting.
		screen = Win("levels", 3) + GameHost.Do("wait 3");
		Assert.Contains("[WinMainLevelScreen]\n  STARTER pack finished!\n  Bonus: 5 hints\n  Share and get 3 hints\n", screen);
		Assert.Contains("Next: GARDEN", screen);
		// 5 hints at start plus the 5-hint pack bonus gives 10.
		Assert.Equal(10, HintMgr.hintCount);
		GameHost.Do("tap btn_MainShareF", "wait 2", "tap btn_MainShareF", "wait 2");
		// Share is tapped twice but the count rises by only 3, so the share reward is given once.
		Assert.Equal(13, HintMgr.hintCount);
		Assert.Contains("Garden - 1", GameHost.Do("tap btn_NextPack", "wait 1"));
	}

	[Fact]
	public void TheLastLevelShowsTheGameEndAndAReplayShowsTheReplayText()
	{
		GameHost.Start();
		AY_Data.SetInt("apprecorder", "Level", 9, true);
		// Stores a top level of 9 and restarts from the saved data path so that progress is
		// loaded; Ocean's third level is level 9 of the levels table.
		GameHost.Start(Application.persistentDataPath);
		GameHost.Do("tap btn_MainLevel", "tap PackItem_Ocean");
		PlayFromList(3, true);
		Win("levels", 9);
		string screen = GameHost.Do("wait 4");
		Assert.Contains("[FinishGameScreen]\n  You solved every level of every pack!", screen);
		Assert.Contains("[RateDialog]", screen);
		GameHost.Do("tap btn_Rate");
		Assert.Contains(RalbeVex.Public.AY_Store.storePageUrl, Application.OpenedURLs);
		screen = GameHost.Do("tap btn_AfterFinish", "tap btn_MainLevel");
		Assert.Contains("Ocean\n  5x5  74\n  More", screen);
		screen = GameHost.Do("tap PackItem_Starter");
		// With every level solved, all three Starter levels are tappable.
		Assert.Contains("tap: btn_Back, LevelItem_Level 1, LevelItem_Level 2, LevelItem_Level 3\n", screen);
		PlayFromList(1);
		// Replaying a solved level shows the replay text instead of the points panel.
		Assert.Contains("Solved again", Win("levels", 1));
	}

	[Fact]
	public void TheDailyPuzzleIsPlayedOncePerDay()
	{
		GameHost.Start();
		// The second btn_Close dismisses the first-play help on the daily board.
		string screen = GameHost.Do("tap btn_Close", "tap btn_DailyLevel", "wait 1", "tap btn_Close");
		Assert.Contains("[PlayGroundScreen]\n  Back\n  Daily puzzle", screen);
		Assert.Contains("Daily puzzle solved!\n  Close\n  tap: btn_Close\n", Win("levels_daily", GameApp.levelMgr.CurrentDailyLevel));
		screen = GameHost.Do("tap btn_Close");
		Assert.Contains("[HomeScreen]", screen);
		// Once the daily is solved, the home screen drops its NEW mark and tapping the daily again
		// opens the failed dialog instead of the board.
		Assert.DoesNotContain("NEW", screen);
		Assert.Contains("[DailyFailedDialog]", GameHost.Do("tap btn_DailyLevel"));
	}

	/// <summary>
	/// Sets the stored top level, selects the given pack and level, then reports a normal win
	/// through HandleNormalLevelUp without using the UI.
	/// </summary>
	static Player.LevelWinInfo WinAt(int top, int pack, int sub)
	{
		AY_Data.SetInt("apprecorder", "Level", top, true);
		GameApp.player.SelectedMainLevel = pack;
		GameApp.player.SelectedSubLevel = sub;
		return GameApp.player.HandleNormalLevelUp(1, 0);
	}

	[Fact]
	public void APacksEndRewardsOnceAReplayKeepsTheTopAndTheGamesEndGoesPastTheLastLevel()
	{
		GameHost.Start();
		Player player = GameApp.player;
		// Winning Starter's third level at top 3 is new, finishes and rewards the pack, moves the
		// top to 4 and the selection to Garden level 1, and raises hints from 5 to 10.
		Player.LevelWinInfo win = WinAt(3, 1, 3);
		Assert.True(win.IsNewLevel && win.IsMainLevelFinished && win.HasMainLevelReward && !win.IsAllLevelFinished);
		Assert.Equal((4, 2, 1, 10), (player.TopLevel, player.SelectedMainLevel, player.SelectedSubLevel, HintMgr.hintCount));
		// The same win with the top already at 4 is not new and gives no second reward, so nothing
		// moves.
		win = WinAt(4, 1, 3);
		Assert.False(win.IsNewLevel || win.HasMainLevelReward);
		Assert.Equal((4, 2, 1, 10), (player.TopLevel, player.SelectedMainLevel, player.SelectedSubLevel, HintMgr.hintCount));
		// Pack 3, level 3 is the last level: the top becomes 10, one past level 9, the top pack
		// and level become 3 and 4, and the selection stays on 3, 3.
		win = WinAt(9, 3, 3);
		Assert.True(win.IsAllLevelFinished);
		Assert.Equal((10, 3, 4, 3, 3), (player.TopLevel, player.TopMainLevel, player.TopSubLevel, player.SelectedMainLevel, player.SelectedSubLevel));
		AY_Data.SetInt("apprecorder", "Level", 50, true);
		// TryFixProcess pulls a stored top above the end back to 10, and below, one under 1 back
		// up to 1.
		player.TryFixProcess();
		Assert.Equal(10, player.TopLevel);
		AY_Data.SetInt("apprecorder", "Level", -2, true);
		player.TryFixProcess();
		Assert.Equal(1, player.TopLevel);
	}

	[Fact]
	public void TheDailyIsTheDayNumberSinceTheStartAndClosesOnceSolved()
	{
		GameHost.Start();
		LevelMgr levels = GameApp.levelMgr;
		// Counts whole days from a fixed start date, with the start day itself being day 1.
		int day = (int)(System.DateTime.Now.Date - new System.DateTime(2026, 1, 1)).TotalDays + 1;
		Assert.Equal(day, levels.CurrentDailyLevel);
		// The level info for day + 7 must match the info for day.
		Assert.Equal(levels.GetLevelInfo("levels_daily", day).ToString(), levels.GetLevelInfo("levels_daily", day + 7).ToString());
		Assert.Equal("Bugs", levels.GetLevelInfo("levels_daily", 8)["trace"].Value);
		Assert.Equal(1, GameApp.player.GetDailyLevelState());
		// Storing a record under today's key marks the daily as solved: it stays reasonable but is
		// no longer effective, and the state moves from 1 to 2.
		AY_Data.SetString("dailyrecorder", day.ToString(), "q_0_0_0_0_0_0_0_0_0_1", true);
		Assert.True(levels.IsReasonableDailyLevel && !levels.IsEffectiveDailyLevel);
		Assert.Equal(2, GameApp.player.GetDailyLevelState());
	}
}
