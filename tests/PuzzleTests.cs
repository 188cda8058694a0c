/*
 * Exercises the puzzle maker through typed text: the preview grid it builds, input errors,
 * sending, offline and failed uploads, and fetching a puzzle back by code to solve it. OpenMaker
 * starts the game and opens the maker, and Type replaces the field's text in one burst. Rows and
 * Letters read the preview grid out of the screen text, so tests can compare layouts and letter
 * sets.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RalbeVex.Public;
using Xunit;

public class PuzzleTests
{
	static string OpenMaker()
	{
		GameHost.Start();
		return GameHost.Do("tap btn_Close", "tap btn_CreatePuzzle", "wait 1");
	}

	// Clears the maker's field and types the text, as one keyboard burst.
	static string Type(string text)
	{
		// Eighty backspaces erase up to 80 characters left from an earlier call before the new
		// text is typed.
		return GameHost.Do("type " + new string('\b', 80) + text);
	}

	// The preview's rows, top row first, e.g. "_ A C D".
	static string[] Rows(string screen)
	{
		// Matches each line made of two spaces, "[ ", the cells and " ]", and returns the cells
		// between the brackets; empty cells show as "_".
		return Regex.Matches(screen, @"^  \[ (.*) \]$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
	}

	static string Letters(string[] rows)
	{
		// Joins the rows, keeps only the letters and sorts them, so two layouts of the same words
		// compare equal; for example, "cat dog bird" gives ABCDDGIORT.
		return new string(string.Concat(rows).Where(char.IsLetter).OrderBy(c => c).ToArray());
	}

	[Fact]
	public void J9_TypedWordsPreviewRecreateSendAndShare()
	{
		OpenMaker();
		string screen = Type("cat dog bird");
		string[] rows = Rows(screen);
		// Ten letters need a 4x4 grid, since 9 < 10 <= 16.
		Assert.Equal(4, rows.Length);
		Assert.All(rows, r => Assert.Equal(4, r.Split(' ').Length));
		Assert.Equal("ABCDDGIORT", Letters(rows));
		Assert.Contains("btn_Recreate, btn_CreatePuzzleSend", screen);

		string[] again = rows;
		// Recreate shuffles at random, so it is tapped up to five times until the layout differs,
		// which keeps a repeated shuffle from failing the test.
		for (int i = 0; i < 5 && again.SequenceEqual(rows); i++)
		{
			again = Rows(GameHost.Do("tap btn_Recreate"));
		}
		Assert.NotEqual(rows, again);
		Assert.Equal("ABCDDGIORT", Letters(again));

		Assert.Contains("Creating.", GameHost.Do("tap btn_CreatePuzzleSend"));
		// The code is read from the screen after the upload's one-second wait.
		string code = Regex.Match(GameHost.Do("wait 1"), "Your puzzle code: (\\w+)").Groups[1].Value;
		Assert.NotEmpty(code);
		GameHost.Do("tap btn_Twitter");
		// The latest share must be a Twitter text that ends with the code and a bracketed file
		// path, and that file must exist.
		Match share = Regex.Match(AY_Social.Shares.Last(), @"^Twitter: .*Code: " + code + @" \[(.*)\]$");
		Assert.True(share.Success);
		Assert.True(File.Exists(share.Groups[1].Value));
	}

	[Fact]
	public void MakerInput_CleansTextSizesMapAndShowsEachError()
	{
		OpenMaker();
		// Upper case, letters only, single spaces; a space right after a one-letter start is dropped.
		Assert.Contains("\n  AB C\n", Type("  ab  c1"));
		Assert.Contains("\n  AB\n", Type("a b"));
		// The side is the smallest n with letters <= n*n.
		Assert.Equal(2, Rows(Type("abcd")).Length);
		Assert.Equal(3, Rows(Type("abcde")).Length);
		// 17 letters give 5 rows, since 16 < 17 <= 25.
		Assert.Equal(5, Rows(Type("abcdefghij abcdefg")).Length);
		// 49 letters, four words of 10 plus one of 9, fill a 7x7 grid exactly.
		Assert.Equal(7, Rows(Type("abcdefghij abcdefghij abcdefghij abcdefghij abcdefghi")).Length);

		string shortWord = Type("cat a");
		Assert.Contains("Each word needs 2 to 10 letters", shortWord);
		// Even with an error the preview is drawn from the letters typed, here 4 letters in a 2x2
		// grid, but the send button is hidden.
		Assert.Equal(2, Rows(shortWord).Length);
		Assert.DoesNotContain("btn_CreatePuzzleSend", shortWord);
		string longWord = Type("abcdefghijk");
		Assert.Contains("Each word needs 2 to 10 letters", longWord);
		Assert.DoesNotContain("btn_CreatePuzzleSend", longWord);
		// 50 letters go over the 49-letter limit even though each word is a valid length.
		string tooMany = Type("abcdefghij abcdefghij abcdefghij abcdefghij abcdefghij");
		Assert.Contains("At most 49 letters in all", tooMany);
		Assert.DoesNotContain("btn_CreatePuzzleSend", tooMany);
		string empty = Type("");
		Assert.Contains("Type your words, separated by spaces", empty);
		Assert.Empty(Rows(empty));
	}

	[Fact]
	public void MakerSend_OfflineBarForFiveSeconds_FailedUploadBackToTyping()
	{
		OpenMaker();
		Type("cat dog bird");
		// With the network off, sending shows the No network bar, which is still there after 4
		// seconds and gone after 5.
		Assert.Contains("No network", GameHost.Do("net off", "tap btn_CreatePuzzleSend"));
		Assert.Contains("No network", GameHost.Do("wait 4"));
		Assert.DoesNotContain("No network", GameHost.Do("wait 1"));

		// Forces the upload to fail; the finally block clears the flag so later tests upload
		// normally.
		AY_Puzzle.failForTests = true;
		try
		{
			string screen = GameHost.Do("net on", "tap btn_CreatePuzzleSend", "wait 1");
			Assert.Contains("The puzzle could not be made", screen);
			// After the failure the send button is back and the maker returns to typing.
			Assert.Contains("btn_CreatePuzzleSend", screen);
		}
		finally
		{
			AY_Puzzle.failForTests = false;
		}
	}

	[Fact]
	public void J10_UploadedPuzzlePlaysByCodeSameBoard_WinSavesRecordAndCloses()
	{
		OpenMaker();
		string[] rows = Rows(Type("cat dog bird"));
		GameHost.Do("tap btn_CreatePuzzleSend");
		string code = Regex.Match(GameHost.Do("wait 1"), "Your puzzle code: (\\w+)").Groups[1].Value;

		string screen = GameHost.Do("tap btn_Back", "tap btn_FetchPuzzle", "tap btn_Fetch");
		Assert.Contains("[FetchPuzzleDialog]", screen);
		// Tapping Fetch with an empty code keeps the dialog open and shows no hint message.
		Assert.DoesNotContain("[HintMessage]", screen);
		Assert.Contains("No puzzle has that code.", GameHost.Do("type zzz", "tap btn_Fetch"));
		// Three backspaces clear "zzz", and the lower-case code is still found.
		Assert.Contains("[PlayGroundScreen]", GameHost.Do("type \b\b\b" + code.ToLower(), "tap btn_Fetch", "wait 1"));
		Assert.Equal(GameMode.Fetched, GameApp.Mode);
		// The code is read as base 36 with digits 0-9 then A-Z; for example, "1Z" is 1*36 + 35 =
		// 71.
		Assert.Equal(code.Aggregate(0, (n, c) => n * 36 + "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c)), GameApp.player.fetchedPuzzleID_Base10);

		// The board is the preview: preview row 0 is the top, board row 0 the bottom.
		var board = Board.Read();
		for (int r = 0; r < 4; r++)
		{
			// Preview row 3 - r is board row r; board cells that are missing and preview "_" cells
			// both compare as '-'.
			string[] cells = rows[3 - r].Split(' ');
			for (int c = 0; c < 4; c++)
			{
				Assert.Equal(cells[c] == "_" ? '-' : cells[c][0], board.TryGetValue("" + r + c, out char ch) ? ch : '-');
			}
		}

		string won = Board.Solve("CAT", "DOG", "BIRD");
		Assert.Contains("Puzzle solved!", won);
		Assert.Contains("btn_Close, btn_Create", won);
		// A win stores a record under the code, and its value starts with q.
		Assert.StartsWith("q", AY_Data.GetString("create_puzzle_recorder", code, "n"));
		Assert.Contains("[CreatePuzzleScreen]", GameHost.Do("tap btn_Create", "wait 1"));

		GameHost.Do("tap btn_Back", "tap btn_FetchPuzzle", "type " + code, "tap btn_Fetch", "wait 1");
		Board.Solve("CAT", "DOG", "BIRD");
		// After a second fetch and solve of the same code, Close goes home rather than back to the
		// board.
		screen = GameHost.Do("tap btn_Close", "wait 1");
		Assert.Contains("[HomeScreen]", screen);
		Assert.DoesNotContain("[PlayGroundScreen]", screen);
	}
}
