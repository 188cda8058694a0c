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
