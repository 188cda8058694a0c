using System.Collections.Generic;
using System.Linq;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityHost;
using Xunit;

public class BoardTests
{
	// Opens a level of a pack as its level list would, and closes the first how-to-play tip.
	static string Open(int pack, int sub, bool firstTime = true)
	{
		GameApp.player.SelectedMainLevel = pack;
		GameApp.player.SelectedSubLevel = sub;
		GameApp.Mode = GameMode.Normal;
		AY_ViewManager.main.GotoScreen("PlayGroundScreen");
		return firstTime ? GameHost.Do("wait 2", "tap btn_Close") : GameHost.Do("wait 2");
	}

	static char[,] Map(string queue, int size)
	{
		char[,] map = new char[size, size];
		for (int i = 0; i < queue.Length; i++) map[i / size, i % size] = queue[i];
		return map;
	}

	[Fact]
	public void PlayingALevelSwipesWordsThatFlyAndFallUntilTheWin()
	{
		GameHost.Start();
		GameHost.Do("tap btn_Close");
		const string board = "  [ 20:R 21:P 22:E ]\n  [ 10:T 11:E 12:P ]\n  [ 00:A 01:E 02:L ]\n";
		string screen = Open(1, 3);
		Assert.Contains(board, screen);
		Assert.Contains("  [ _ _ _ _ ]\n  [ _ _ _ _ _ ]\n", screen);

		// Three single taps show the swipe tip, once.
		screen = GameHost.Do("tap 00", "tap 00", "tap 00");
		Assert.Contains("[SwipeDialog]", screen);
		screen = GameHost.Do("tap btn_Close", "tap 00", "tap 00", "tap 00");
		Assert.DoesNotContain("[SwipeDialog]", screen);

		// A wrong word flashes back: nothing changes.
		screen = GameHost.Do("swipe 00 01");
		Assert.Contains(board, screen);
		Assert.Contains("  [ _ _ _ _ ]\n", screen);

		// T R P, back over R undoes P, then E E: TREE fills its boxes and P falls; APPLE can't be traced any more.
		// The app comes back while TREE flies: that swipe is not ended a second time.
		Engine.RunLater(() => Engine.Broadcast("OnApplicationFocus", true), 10);
		screen = GameHost.Do("swipe 10 20 21 20 11 01");
		Assert.Contains("  [ T R E E ]\n  [ _ _ _ _ _ ]\n", screen);
		Assert.Contains("  [ . . 22:E ]\n  [ . . 12:P ]\n  [ 00:A 01:P 02:L ]\n", screen);
		Assert.Contains(AY_Localization.GetText("StuckBar"), screen);
		Assert.DoesNotContain(AY_Localization.GetText("StuckBar"), GameHost.Do("wait 8"));

		screen = GameHost.Do("tap btn_Reload");
		Assert.Contains(board, screen);
		Assert.Contains("  [ _ _ _ _ ]\n", screen);
		// The last word wins the level (what the win dialog shows is the progress part's).
		screen = Board.Solve("TREE", "APPLE");
		Assert.Contains("  [ T R E E ]\n  [ A P P L E ]\n  [ . . . ]\n  [ . . . ]\n  [ . . . ]\n", screen);
		Assert.Equal(4, GameApp.player.TopLevel);
	}

	[Fact]
	public void HintsShowTheNextLetterAreChargedAndKeptAcrossReloadAndLeaving()
	{
		GameHost.Start();
		GameHost.Do("tap btn_Close");
		Open(1, 1);
		// Five hints: each goes to the word with the fewest hinted letters (CAT, DOG, PIG).
		string screen = GameHost.Do("tap btn_Hint", "tap btn_Hint", "tap btn_Hint", "tap btn_Hint", "tap btn_Hint");
		Assert.Contains("  [ C A _   D O _ ]\n  [ P _ _ ]\n", screen);
		Assert.Contains("btn_MoreHint", screen);
		Assert.DoesNotContain("btn_Hint,", screen);
		Assert.Equal(0, HintMgr.hintCount);
		GameApp.player.HintGetLevelUsedCount(1, 1, out bool passed, out int used);
		Assert.Equal(5, used);
		// Layout: "q", hinted letters per word, answered flag per word, solution flag, solved flag.
		Assert.Equal("q_2_2_1_0_0_0_0_0", AY_Data.GetString("hintrecorder", "1"));

		screen = GameHost.Do("tap btn_AddHint");
		Assert.Contains("btn_Hint,", screen);
		Assert.Equal(10, HintMgr.hintCount);

		screen = GameHost.Do("swipe 00 11 02");
		Assert.Contains("  [ C A T   D O _ ]\n", screen);
		Assert.Equal("q_2_2_1_1_0_0_0_0", AY_Data.GetString("hintrecorder", "1"));
		screen = GameHost.Do("tap btn_Reload");
		Assert.Contains("  [ C A _   D O _ ]\n  [ P _ _ ]\n", screen);
		Assert.Contains("  [ 00:C 01:I 02:T ]\n", screen);

		AY_ViewManager.main.GotoScreen("HomeScreen");
		GameHost.Do("wait 1");
		Assert.Contains("  [ C A _   D O _ ]\n  [ P _ _ ]\n", Open(1, 1, false));
		Assert.Contains("[HelpDialog]", GameHost.Do("tap btn_Help"));
	}

	[Fact]
	public void AHintRecordThatDoesNotFitTheLevelIsRebuiltFromTheHintsUsed()
	{
		GameHost.Start();
		GameHost.Do("tap btn_Close");
		AY_Data.SetString("hintrecorder", "1", "q_3_3_0_0_0_0", true);
		AY_Data.SetInt("hintuserecorder", "1", 4, true);
		Assert.Contains("  [ C A _   D _ _ ]\n  [ P _ _ ]\n", Open(1, 1));
		Assert.Equal("q_2_1_1_0_0_0_0_0", AY_Data.GetString("hintrecorder", "1"));
	}

	[Fact]
	public void GeneratedBoardsOfEverySizeCanBeCleared()
	{
		string[][] mixes =
		{
			new[] { "A", "BE" }, new[] { "SEA", "SUN", "CAT" }, new[] { "ROSE", "LILY", "SEED", "LEAF" },
			new[] { "OCEAN", "WHALE", "SHARK", "CORAL", "WAVES" }, new[] { "ELEPHANT", "GIRAFFE", "MONKEY", "ZEBRA", "TIGER", "LION" },
			new[] { "STRAWBERRY", "WATERMELON", "PINEAPPLES", "BLUEBERRY", "GRAPEFRUIT" },
		};
		for (int size = 2; size <= 7; size++)
		{
			string[] words = mixes[size - 2];
			LevelInfo level = new LevelInfo(LevelFactory.GenerateMap(size, words), 1);
			Assert.Equal(size, level.mapSize);
			Assert.Equal(words, level.words);
			string letters = string.Concat(words).PadRight(size * size, '-');
			Assert.Equal(letters.OrderBy(c => c), level.queue.OrderBy(c => c));
			for (int i = size; i < level.queue.Length; i++)
			{
				Assert.False(level.queue[i] != '-' && level.queue[i - size] == '-', "letters stack from row 0");
			}
			Assert.False(LevelFactory.ifMapStuck(Map(level.queue, size), size, words.ToList()));
		}
	}

	[Fact]
	public void ABoardIsStuckWhenTheWordsLeftCanNoLongerAllBeTraced()
	{
		// PIG is only traceable once CAT is cleared and I falls next to G.
		char[,] map = Map("CIT-AG--P", 3);
		Assert.False(LevelFactory.ifMapStuck(map, 3, new List<string> { "PIG", "CAT" }));
		Assert.True(LevelFactory.ifMapStuck(map, 3, new List<string> { "PIG" }));
		// After TREE: A P P L E has its letters but L and E don't touch.
		Assert.True(LevelFactory.ifMapStuck(Map("APL--P--E", 3), 3, new List<string> { "APPLE" }));
	}
}
