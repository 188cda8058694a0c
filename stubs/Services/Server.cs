// Stand-in for the game's server (redeem codes and puzzle upload/fetch). Puzzles are kept in files under
// persistentDataPath; answers come on a later frame, as a server's would. Offline it answers nothing useful.
using System.IO;
using UnityEngine;
using UnityHost;

namespace RalbeVex.Public
{
	public static class AY_Redeem
	{
		// Every code is refused (ret 0).
		public static void FetchRedeem(string code, System.Action<int> callback)
		{
			Engine.RunLater(() => callback(0), 5);
		}
	}

	public static class AY_Puzzle
	{
		// Set only by a test: the next uploads answer no code.
		public static bool failForTests;
		static string Dir { get { return Path.Combine(Application.persistentDataPath, "puzzles"); } }
		static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		// Stores the puzzle and answers its new code (base 36) after 1.5 s, or null when offline or told to fail.
		public static void CreatePuzzle(string levelJson, System.Action<string> callback)
		{
			string code = null;
			if (Online && !failForTests)
			{
				Directory.CreateDirectory(Dir);
				int n = Directory.GetFiles(Dir).Length + 1296;
				code = string.Empty;
				for (; n > 0; n /= 36) code = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[n % 36] + code;
				File.WriteAllText(Path.Combine(Dir, code + ".json"), levelJson);
			}
			Engine.RunLater(() => callback(code), 45);
		}

		// Answers the stored puzzle's JSON, or null for an unknown code or when offline.
		public static void FetchPuzzle(string code, System.Action<string> callback)
		{
			code = (code ?? string.Empty).ToUpperInvariant();
			string file = Path.Combine(Dir, code + ".json");
			string json = Online && System.Text.RegularExpressions.Regex.IsMatch(code, "^[0-9A-Z]+$") && File.Exists(file) ? File.ReadAllText(file) : null;
			Engine.RunLater(() => callback(json), 15);
		}
	}
}

namespace RalbeVex.Public
{
	public static class AY_GameServer
	{
		// Leaderboard: answers the signed-in player's own row (name and the level sent) as JSON, or "[]".
		public static void GetLeaderBoard(string board, int level, System.Action<string> callback)
		{
			string json = AY_Facebook.IsLoggedIn && Application.internetReachability != NetworkReachability.NotReachable
				? "[{\"name\":\"" + AY_Facebook.UserName + "\",\"level\":" + level + "}]" : "[]";
			Engine.RunLater(() => callback(json), 10);
		}
	}
}
