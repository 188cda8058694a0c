using System.IO;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example host does, with its saved data in a fresh temp folder.
public static class GameHost
{
	public static void Start(string dataPath = null)
	{
		dataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
		Engine.Reset(dataPath);
		new GameObject("GameApp").AddComponent<GameApp>();
		Engine.Run(TerminalPlayer.SettleTime);
	}

	// Runs host commands (one per line) and returns the screen after the last one.
	public static string Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Assert.Null(TerminalPlayer.Execute(command));
		}
		Assert.Empty(Engine.Errors);
		return TerminalPlayer.Screen();
	}
}

// Plays words as a player would: reads the board off the screen and swipes a path of touching cells.
public static class Board
{
	// The board on screen: cell name "rc" (row 0 at the bottom) -> letter.
	public static System.Collections.Generic.Dictionary<string, char> Read()
	{
		var cells = new System.Collections.Generic.Dictionary<string, char>();
		foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(TerminalPlayer.Screen(), @"\b(\d\d):([A-Z])\b"))
			cells[m.Groups[1].Value] = m.Groups[2].Value[0];
		return cells;
	}

	static System.Collections.Generic.List<string> Path(System.Collections.Generic.Dictionary<string, char> cells, string word, System.Collections.Generic.List<string> path)
	{
		if (path.Count == word.Length) return path;
		foreach (var cell in cells)
		{
			if (cell.Value != word[path.Count] || path.Contains(cell.Key)) continue;
			if (path.Count > 0)
			{
				string last = path[path.Count - 1];
				if (System.Math.Abs(last[0] - cell.Key[0]) > 1 || System.Math.Abs(last[1] - cell.Key[1]) > 1) continue;
			}
			var found = Path(cells, word, new System.Collections.Generic.List<string>(path) { cell.Key });
			if (found != null) return found;
		}
		return null;
	}

	// The swipe command for a word on the board as it stands, or null when it can't be traced.
	public static string SwipeFor(string word)
	{
		var path = Path(Read(), word, new System.Collections.Generic.List<string>());
		return path == null ? null : "swipe " + string.Join(" ", path);
	}

	// Swipes every word, each time the first one whose removal leaves the rest clearable; returns the screen.
	public static string Solve(params string[] words)
	{
		var left = new System.Collections.Generic.List<string>(words);
		while (left.Count > 0)
		{
			string next = left.Find(w => SwipeFor(w) != null && !StuckAfter(w, left));
			Assert.NotNull(next);
			GameHost.Do(SwipeFor(next), "wait 1");
			left.Remove(next);
		}
		return GameHost.Do("wait 1");
	}

	static bool StuckAfter(string word, System.Collections.Generic.List<string> left)
	{
		var cells = Read();
		int size = 0;
		foreach (string k in cells.Keys) size = System.Math.Max(size, System.Math.Max(k[0], k[1]) - '0' + 1);
		char[,] map = new char[size, size];
		for (int r = 0; r < size; r++) for (int c = 0; c < size; c++) map[r, c] = cells.TryGetValue("" + r + c, out char ch) ? ch : '-';
		foreach (string cell in Path(cells, word, new System.Collections.Generic.List<string>())) map[cell[0] - '0', cell[1] - '0'] = '-';
		for (int c = 0; c < size; c++)
		{
			int to = 0;
			for (int r = 0; r < size; r++) if (map[r, c] != '-') { char ch = map[r, c]; map[r, c] = '-'; map[to++, c] = ch; }
		}
		var rest = new System.Collections.Generic.List<string>(left);
		rest.Remove(word);
		return LevelFactory.ifMapStuck(map, size, rest);
	}
}
