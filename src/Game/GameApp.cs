using System.Collections;
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public enum GameMode
{
	Normal,
	Daily,
	Fetched
}

/// <summary>
/// The start, as the scene holds it: loads the config, texts, levels, player and hints, makes the canvas
/// and goes to the home screen. Also runs the game's helper coroutines.
/// </summary>
public class GameApp : MonoBehaviour
{
	public static GameApp Instance;
	public static LevelMgr levelMgr;
	public static Player player;
	public static GameMode Mode = GameMode.Normal;
	public static bool NewVersionFirstRun;

	void Awake()
	{
		Instance = this;
		AY_Data.Load();
		AY_Localization.Load();
		levelMgr = new LevelMgr();
		player = new Player();
		HintMgr.Init();
		Mode = GameMode.Normal;
		NewVersionFirstRun = !AY_Data.GetBool("apprecorder", "VersionRun" + AY_Data.GetInt("appcfg", "ver"));
	}

	void Start()
	{
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<AY_ViewManager>();
		AY_ViewManager.main.GotoScreen("HomeScreen");
	}
}

public static class GameUtils
{
	public static void WaitForFramesDo(int frames, System.Action action)
	{
		GameApp.Instance.StartCoroutine(DoAfterFrames(frames, action));
	}

	public static void WaitForSecondsDo(float seconds, System.Action action)
	{
		GameApp.Instance.StartCoroutine(DoAfterSeconds(seconds, action));
	}

	static IEnumerator DoAfterFrames(int frames, System.Action action)
	{
		for (int i = 0; i < frames; i++)
		{
			yield return null;
		}
		action();
	}

	static IEnumerator DoAfterSeconds(float seconds, System.Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
