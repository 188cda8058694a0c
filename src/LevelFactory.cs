using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

/// <summary>
/// Makes boards that can be cleared and tells when a board no longer can. Inside, a board is a
/// char[size*size] indexed row*size+col (row 0 at the bottom, '-' empty); a path is a list of cells.
/// </summary>
public static class LevelFactory
{
	const char Empty = '-';
	static readonly System.Random rnd = new System.Random();

	/// <summary>
	/// The board is built backwards from an empty one: each word is put in as a path that pushes the
	/// letters of its columns up, so clearing the words in the opposite order undoes every step. The
	/// clear is then replayed to check it; a plain snake layout is the fallback that always works.
	/// </summary>
	public static JSONNode GenerateMap(int size, string[] words)
	{
		string[] list = words.Where(w => !string.IsNullOrEmpty(w)).ToArray();
		char[] board = null;
		for (int attempt = 0; attempt < 50 && board == null; attempt++)
		{
			// Longer words mostly go in first (so they are cleared last): short ones fit the space left.
			board = TryBuild(size, list.OrderByDescending(w => w.Length + rnd.NextDouble() * 3).ToList());
		}
		LevelInfo info = new LevelInfo { mapSize = size, queue = new string(board ?? Snake(size, list)), words = words };
		return info.ToJson();
	}

	static char[] TryBuild(int size, List<string> order)
	{
		char[] board = Enumerable.Repeat(Empty, size * size).ToArray();
		int[] heights = new int[size];
		List<int[]> paths = new List<int[]>();
		foreach (string word in order)
		{
			int[] path = new int[word.Length];
			int[] added = new int[size];
			int budget = 2000;
			if (!Place(size, heights, added, path, 0, ref budget)) return null;
			char[] next = Enumerable.Repeat(Empty, size * size).ToArray();
			for (int i = 0; i < path.Length; i++) next[path[i]] = word[i];
			for (int c = 0; c < size; c++)
			{
				// The column's old letters fill, in order, the rows the word does not take.
				for (int r = 0, old = 0; r < size && old < heights[c]; r++)
				{
					if (next[r * size + c] == Empty) next[r * size + c] = board[old++ * size + c];
				}
				heights[c] += added[c];
			}
			board = next;
			paths.Add(path);
		}
		return Clears(board, size, paths, order) ? board : null;
	}

	/// <summary>
	/// Picks cells for the letters from depth on. A column that takes k letters of the word may use
	/// its rows below height + k, so rows used too high need more letters in that column. The free
	/// columns must stay side by side for the next words.
	/// </summary>
	static bool Place(int size, int[] heights, int[] added, int[] path, int depth, ref int budget)
	{
		int need = 0;
		for (int c = 0; c < size; c++)
		{
			int top = -1;
			for (int i = 0; i < depth; i++)
			{
				if (path[i] % size == c) top = System.Math.Max(top, path[i] / size);
			}
			need += System.Math.Max(0, top + 1 - heights[c] - added[c]);
		}
		if (need > path.Length - depth) return false;
		if (depth == path.Length)
		{
			int[] free = Enumerable.Range(0, size).Where(c => heights[c] + added[c] < size).ToArray();
			return free.Length == 0 || free[free.Length - 1] - free[0] == free.Length - 1;
		}
		if (--budget < 0) return false;
		List<int> cells = new List<int>();
		for (int cell = 0; cell < size * size; cell++)
		{
			if ((depth == 0 || Near(cell, path[depth - 1], size)) && heights[cell % size] + added[cell % size] < size
				&& System.Array.IndexOf(path, cell, 0, depth) < 0)
			{
				cells.Insert(rnd.Next(cells.Count + 1), cell);
			}
		}
		foreach (int cell in cells)
		{
			path[depth] = cell;
			added[cell % size]++;
			if (Place(size, heights, added, path, depth + 1, ref budget)) return true;
			added[cell % size]--;
		}
		return false;
	}

	/// <summary>
	/// Replays the clear: the last word put in goes first, along the path it was put in with.
	/// </summary>
	static bool Clears(char[] board, int size, List<int[]> paths, List<string> order)
	{
		for (int k = paths.Count - 1; k >= 0; k--)
		{
			int[] p = paths[k];
			ulong used = 0;
			for (int i = 0; i < p.Length; i++)
			{
				if (board[p[i]] != order[k][i] || (used >> p[i] & 1) != 0 || (i > 0 && !Near(p[i], p[i - 1], size))) return false;
				used |= 1UL << p[i];
			}
			board = Fall(board, size, used);
		}
		return board.All(ch => ch == Empty);
	}

	/// <summary>
	/// Rows filled from the bottom, left to right then right to left: each word is a run along the
	/// snake on top of the words cleared after it, so nothing falls.
	/// </summary>
	static char[] Snake(int size, string[] words)
	{
		char[] board = Enumerable.Repeat(Empty, size * size).ToArray();
		string letters = string.Concat(words);
		for (int i = 0; i < letters.Length && i < board.Length; i++)
		{
			int r = i / size;
			board[r * size + (r % 2 == 0 ? i % size : size - 1 - i % size)] = letters[i];
		}
		return board;
	}

	static bool Near(int a, int b, int size)
	{
		return System.Math.Abs(a / size - b / size) <= 1 && System.Math.Abs(a % size - b % size) <= 1;
	}

	/// <summary>
	/// Clears the cells in used, then drops each column's letters to the bottom in order (as CharFall).
	/// </summary>
	static char[] Fall(char[] board, int size, ulong used)
	{
		char[] next = Enumerable.Repeat(Empty, size * size).ToArray();
		for (int c = 0; c < size; c++)
		{
			for (int r = 0, low = 0; r < size; r++)
			{
				int cell = r * size + c;
				if ((used >> cell & 1) == 0 && board[cell] != Empty) next[low++ * size + c] = board[cell];
			}
		}
		return next;
	}

	/// <summary>
	/// Depth-first search over the words left, every path that spells one, and the board after its
	/// fall. Boards known to fail are remembered. Past a work budget (only boards with few distinct
	/// letters get there) the board counts as not stuck.
	/// </summary>
	public static bool ifMapStuck(char[,] map, int size, List<string> remainingWords)
	{
		if (remainingWords == null || remainingWords.Count == 0) return false;
		char[] board = new char[size * size];
		for (int r = 0; r < size; r++)
		{
			for (int c = 0; c < size; c++) board[r * size + c] = map[r, c];
		}
		int budget = 200000;
		List<string> words = remainingWords.Where(w => !string.IsNullOrEmpty(w)).OrderByDescending(w => w.Length).ThenBy(w => w, System.StringComparer.Ordinal).ToList();
		return !CanClear(board, size, words, new HashSet<string>(), ref budget);
	}

	static bool CanClear(char[] board, int size, List<string> words, HashSet<string> failed, ref int budget)
	{
		if (words.Count == 0) return true;
		string key = new string(board) + "|" + string.Join(",", words);
		if (failed.Contains(key) || !Covers(board, size, words)) return false;
		budget -= 100;
		for (int i = 0; i < words.Count && budget >= 0; i++)
		{
			if (i > 0 && words[i] == words[i - 1]) continue;
			List<string> rest = new List<string>(words);
			rest.RemoveAt(i);
			foreach (ulong used in Paths(board, size, words[i], ref budget))
			{
				if (CanClear(Fall(board, size, used), size, rest, failed, ref budget)) return true;
			}
		}
		if (budget < 0) return true;
		failed.Add(key);
		return false;
	}

	/// <summary>
	/// Letters never leave their column, so the board must hold every letter the words need, and
	/// each word must be spellable over columns that are side by side letter to letter.
	/// </summary>
	static bool Covers(char[] board, int size, List<string> words)
	{
		Dictionary<char, int> left = new Dictionary<char, int>(), columns = new Dictionary<char, int>();
		for (int cell = 0; cell < board.Length; cell++)
		{
			left[board[cell]] = left.TryGetValue(board[cell], out int n) ? n + 1 : 1;
			columns[board[cell]] = (columns.TryGetValue(board[cell], out int m) ? m : 0) | 1 << cell % size;
		}
		foreach (string w in words)
		{
			int cols = -1;
			foreach (char ch in w)
			{
				if (!left.TryGetValue(ch, out int n) || n == 0) return false;
				left[ch] = n - 1;
				cols = columns[ch] & (cols | cols << 1 | cols >> 1);
			}
			if (cols == 0) return false;
		}
		return true;
	}

	/// <summary>
	/// The cell sets (bit masks) of every path spelling word; a (cells, end) pair is walked once.
	/// </summary>
	static HashSet<ulong> Paths(char[] board, int size, string word, ref int budget)
	{
		HashSet<ulong> found = new HashSet<ulong>();
		HashSet<(ulong, int)> seen = new HashSet<(ulong, int)>();
		for (int cell = 0; cell < board.Length; cell++)
		{
			if (board[cell] == word[0]) Walk(board, size, word, 0, cell, 1UL << cell, seen, found, ref budget);
		}
		return found;
	}

	static void Walk(char[] board, int size, string word, int depth, int cell, ulong used, HashSet<(ulong, int)> seen, HashSet<ulong> found, ref int budget)
	{
		if (--budget < 0) return;
		if (depth == word.Length - 1)
		{
			found.Add(used);
			return;
		}
		for (int r = cell / size - 1; r <= cell / size + 1; r++)
		{
			for (int c = cell % size - 1; c <= cell % size + 1; c++)
			{
				int next = r * size + c;
				if (r >= 0 && r < size && c >= 0 && c < size && board[next] == word[depth + 1] && (used >> next & 1) == 0
					&& seen.Add((used | 1UL << next, next)))
				{
					Walk(board, size, word, depth + 1, next, used | 1UL << next, seen, found, ref budget);
				}
			}
		}
	}
}
