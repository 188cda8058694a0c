using System;
using UnityEngine;
using UnityHost;

// The host's part: what the Unity scene would do (one object holding GameApp), then the terminal player.
Engine.Reset(null);
// A pack screen named on the command line is set on the prefabs that open it, as a scene's prefab would be.
if (args.Length > 0) ViewPrefabs.SetPackScreen(args[0]);
new GameObject("GameApp").AddComponent<GameApp>();
TerminalPlayer.Run(Console.In, Console.Out);
