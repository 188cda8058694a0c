using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

// Plays words as a player would: reads the board off the screen and swipes paths of touching cells.
public static class Board
{
	// The board on screen: cell name "rc" (row 0 at the bottom) -> letter.
	public static Dictionary<string, char> Read()
	{
		var cells = new Dictionary<string, char>();
		foreach (Match m in Regex.Matches(TerminalPlayer.Screen(), @"\b(\d\d):([A-Z])\b"))
			cells[m.Groups[1].Value] = m.Groups[2].Value[0];
		return cells;
	}

	static IEnumerable<List<string>> Paths(Dictionary<string, char> cells, string word, List<string> path)
	{
		if (path.Count == word.Length) { yield return path; yield break; }
		string last = path.LastOrDefault();
		foreach (var cell in cells)
		{
			if (cell.Value != word[path.Count] || path.Contains(cell.Key) || (last != null && (System.Math.Abs(last[0] - cell.Key[0]) > 1 || System.Math.Abs(last[1] - cell.Key[1]) > 1))) continue;
			foreach (var p in Paths(cells, word, new List<string>(path) { cell.Key })) yield return p;
		}
	}

	// The swipe command for a word on the board as it stands, or null when it can't be traced.
	public static string SwipeFor(string word)
	{
		var path = Paths(Read(), word, new List<string>()).FirstOrDefault();
		return path == null ? null : "swipe " + string.Join(" ", path);
	}

	// Swipes every word, each time a path after which the rest can still be cleared; returns the screen right after the last swipe.
	public static string Solve(params string[] words)
	{
		var left = new List<string>(words);
		while (true)
		{
			var cells = Read();
			List<string> path = null;
			string word = left.Find(w => (path = Paths(cells, w, new List<string>()).FirstOrDefault(p => !StuckAfter(cells, p, left.Where(x => x != w).ToList()))) != null);
			Assert.NotNull(word);
			string screen = GameHost.Do("swipe " + string.Join(" ", path));
			left.Remove(word);
			if (left.Count == 0) return screen;
			GameHost.Do("wait 1");
		}
	}

	static bool StuckAfter(Dictionary<string, char> cells, List<string> path, List<string> rest)
	{
		int size = 0;
		foreach (string k in cells.Keys) size = System.Math.Max(size, System.Math.Max(k[0], k[1]) - '0' + 1);
		char[,] map = new char[size, size];
		for (int r = 0; r < size; r++) for (int c = 0; c < size; c++) map[r, c] = cells.TryGetValue("" + r + c, out char ch) && !path.Contains("" + r + c) ? ch : '-';
		for (int c = 0; c < size; c++)
		{
			int to = 0;
			for (int r = 0; r < size; r++) if (map[r, c] != '-') { char ch = map[r, c]; map[r, c] = '-'; map[to++, c] = ch; }
		}
		return LevelFactory.ifMapStuck(map, size, rest);
	}
}
