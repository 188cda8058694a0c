using System;
using UnityEngine;
using UnityHost;

// The host's part: what the Unity scene would do (one object holding GameApp), then the terminal player.
Engine.Reset(null);
new GameObject("GameApp").AddComponent<GameApp>();
TerminalPlayer.Run(Console.In, Console.Out);
