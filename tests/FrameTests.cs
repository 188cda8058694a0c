/*
 * Tests the screen, dialog, loading and message framework: each test starts a game through
 * GameHost, drives it with host commands, and checks the printed screen or static game state.
 * Every successful command except wait and screen runs one settle second after it acts, while wait
 * runs only its own seconds, and the timing checks count on this. The tests set static fields back
 * themselves: Home clears movedToBack, a finally block restores versionBeforeUpdate, and
 * ProbeScreen's log and flag are cleared before use.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalbeVex.Public;
using SimpleJSON;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityHost;
using Xunit;

public class FrameTests
{
	// J1
	[Fact]
	public void HomeShowsHintsAndDailyStateAndBackMovesTheAppToTheBackground()
	{
		AY_RalbeVex.movedToBack = false;
		GameHost.Start();
		string screen = GameHost.Do("tap btn_Close");
		// A fresh game shows 5 hints; adding 3 gives 8 and spending one leaves 7. The screen
		// command runs no frames, so each label must already be updated when the call returns.
		Assert.Contains("  5\n", screen);
		Assert.Contains("NEW", screen);
		HintMgr.IncreaseHint(3, 0, "test", 0);
		Assert.Contains("  8\n", GameHost.Do("screen"));
		HintMgr.DecreaseHint();
		Assert.Contains("  7\n", GameHost.Do("screen"));

		// Stores a record for the current daily level; after pause and resume, the home screen
		// drops the NEW mark but keeps the daily button.
		AY_Data.SetString("dailyrecorder", GameApp.levelMgr.CurrentDailyLevel.ToString(), "4_1");
		screen = GameHost.Do("pause", "resume");
		Assert.DoesNotContain("NEW", screen);
		Assert.Contains("btn_DailyLevel", screen);
		Cloner.Set(GameApp.levelMgr, "daily", new JSONObject());
		Assert.DoesNotContain("btn_DailyLevel", GameHost.Do("pause", "resume"));

		screen = GameHost.Do("back");
		Assert.True(AY_RalbeVex.movedToBack);
		Assert.Contains("[HomeScreen]", screen);
	}

	[Fact]
	public void NewVersionDialogShowsOncePerConfigVersionWhenItsTensRiseOrItIsListed()
	{
		// Every start in this test reuses one folder, so config values saved by one start are read
		// by the next.
		string path = Directory.CreateTempSubdirectory("game").FullName;
		try
		{
			GameHost.Start(path);
			Assert.Contains("[NewVersionDialog]", GameHost.Do("screen"));
			Assert.DoesNotContain("[NewVersionDialog]", GameHost.Do("tap btn_Close"));
			GameHost.Start(path);
			Assert.DoesNotContain("[NewVersionDialog]", GameHost.Do("screen"));
			AY_Data.SetInt("appcfg", "ver", 20, true);
			GameHost.Start(path);
			Assert.Contains("[NewVersionDialog]", GameHost.Do("screen"));
			AY_RalbeVex.versionBeforeUpdate = 20;
			// 20 and 21 share the tens digit 2, so this start shows no dialog; 22 shares it too
			// and is shown below only because the special version list names it.
			AY_Data.SetInt("appcfg", "ver", 21, true);
			GameHost.Start(path);
			Assert.DoesNotContain("[NewVersionDialog]", GameHost.Do("screen"));
			AY_Data.SetInt("appcfg", "ver", 22, true);
			AY_Data.SetString("gameparams", "googleplay_special_ver", "5,22", true);
			GameHost.Start(path);
			Assert.Contains("[NewVersionDialog]", GameHost.Do("screen"));
		}
		finally
		{
			AY_RalbeVex.versionBeforeUpdate = 0;
		}
	}

	// J15
	[Fact]
	public void LoadingHudStopsOnlyAfterItsCancelTime()
	{
		Home();
		AY_ViewManager.main.SetDisable();
		AY_ViewManager.SetLoadingHud(true, 3f, false);
		Assert.EndsWith("tap: btn_StopLoading\n", GameHost.Do("screen"));
		Assert.Contains("[LoadingHud]", GameHost.Do("tap btn_StopLoading", "back"));
		// The first tap and the back each ran one settle second, and wait 1 adds a third, so this
		// tap comes after the 3 s cancel time.
		string screen = GameHost.Do("wait 1", "tap btn_StopLoading");
		Assert.DoesNotContain("[LoadingHud]", screen);
		Assert.Contains("btn_MainLevel", screen);

		AY_ViewManager.SetLoadingHud(true, 0f, false);
		Assert.Contains("[LoadingHud]", GameHost.Do("wait 10", "tap btn_StopLoading", "back"));
	}

	[Fact]
	public void HintMessageBarSlidesInStaysSlidesOutThenGoes()
	{
		Home();
		AY_ViewManager.ShowMessage("Stuck", "Stuck here");
		Transform bar = AY_ViewManager.main.transform.Find("HintMessage/MessageBar");
		// Waits return without a settle second, so the checks fall 0.3, 1.5, 2.7 and 3.0 s after
		// the message: the bar is at 1100, then resting at 860, then between the two on its way
		// back, then gone.
		Assert.Contains("Stuck here", GameHost.Do("wait 0.3"));
		Assert.Equal(1100, bar.localPosition.y);
		GameHost.Do("wait 1.2");
		Assert.Equal(860, bar.localPosition.y);
		GameHost.Do("wait 1.2");
		Assert.InRange(bar.localPosition.y, 861, 1099);
		Assert.DoesNotContain("Stuck here", GameHost.Do("wait 0.3"));
	}

	[Theory]
	[InlineData("SizeMentionDialog", "bigger")]
	[InlineData("SwipeDialog", "one by one")]
	[InlineData("HelpDialog", "Find every word")]
	public void SmallDialogsOpenAndCloseByCloseOrBack(string name, string text)
	{
		Home();
		foreach (string close in new[] { "tap btn_Close", "back" })
		{
			AY_ViewManager.main.PopupDialogByDef(name);
			string screen = GameHost.Do("wait 0.4");
			Assert.Contains("[" + name + "]\n  " + AY_Localization.GetText(name), screen);
			Assert.Contains(text, screen);
			Assert.DoesNotContain("[" + name + "]", GameHost.Do(close));
		}
		Assert.False(AY_RalbeVex.movedToBack);
	}

	// Framework rules
	[Fact]
	public void AScreenEntersAfterItsUpdateReportsLoadedAndTheOldOneUnloads()
	{
		Home();
		// Registers the probe prefab under the name passed to GotoScreen below, through the
		// private static prefab table read by reflection.
		var prefabs = (Dictionary<string, GameObject>)typeof(ViewPrefabs).GetField("prefabs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		GameObject prefab = new GameObject("Probe");
		prefab.transform.SetParent(ViewPrefabs.Get("HomeScreen").transform.parent, false);
		prefab.AddComponent<ProbeScreen>();
		prefabs["ProbeScreen"] = prefab;
		ProbeScreen.calls.Clear();
		ProbeScreen.loaded = false;

		AY_ViewManager.main.GotoScreen("ProbeScreen");
		// ProbeScreen's Update does nothing until loaded is set, so after a second only Init and
		// Load are logged; one frame after loaded is set, the enter begins.
		Engine.Run(1);
		Assert.Equal("Init Load", string.Join(" ", ProbeScreen.calls));
		ProbeScreen.loaded = true;
		Engine.Step();
		Assert.Equal("Init Load EnterBegin", string.Join(" ", ProbeScreen.calls));
		Assert.EndsWith("tap: \n", GameHost.Do("screen"));
		Engine.Run(AY_ViewManager.TransitionTime);
		Assert.Equal("Init Load EnterBegin EnterEnd", string.Join(" ", ProbeScreen.calls));

		AY_ViewManager.main.GotoScreen("HomeScreen");
		// The exit and the unload are both logged by this GotoScreen call itself, before any frame
		// runs.
		Assert.Equal("Init Load EnterBegin EnterEnd ExitBegin Unload", string.Join(" ", ProbeScreen.calls));
		Assert.Contains("[HomeScreen]", GameHost.Do("screen"));
	}

	[Fact]
	public void BackGoesToTheLoadingHudThenTheTopDialogThenTheScreen()
	{
		Home();
		AY_ViewManager.main.PopupDialogByDef("SwipeDialog");
		AY_ViewManager.SetLoadingHud(true, 8f, true);
		// Back closes the loading hud first and then the dialog; only the third back moves the app
		// to the background.
		string screen = GameHost.Do("back");
		Assert.DoesNotContain("[LoadingHud]", screen);
		Assert.Contains("[SwipeDialog]", screen);
		Assert.DoesNotContain("[SwipeDialog]", GameHost.Do("back"));
		Assert.False(AY_RalbeVex.movedToBack);
		GameHost.Do("back");
		Assert.True(AY_RalbeVex.movedToBack);
	}

	[Fact]
	public void ATimedDisableEndsByItselfUnlessALaterDisableHoldsOn()
	{
		Home();
		AY_ViewManager.main.SetDisable(2);
		// Execute is called directly because GameHost.Do asserts a null result; the terminal
		// player refuses a tap on a non-interactable button with this text.
		Assert.Equal("btn_MainLevel is disabled just now (try wait 1)", TerminalPlayer.Execute("tap btn_MainLevel"));
		Assert.EndsWith("tap: \n", TerminalPlayer.Screen());
		Assert.Contains("btn_MainLevel", GameHost.Do("wait 2"));

		// A timed disable followed by one without a time leaves the buttons disabled after the 1 s
		// has passed.
		AY_ViewManager.main.SetDisable(1);
		AY_ViewManager.main.SetDisable();
		Assert.EndsWith("tap: \n", GameHost.Do("wait 2"));
	}

	[Fact]
	public void ASubViewCoversItsOwnerWhichClosesIt()
	{
		Home();
		GameHost.Do("tap btn_DailyLevel", "wait 3", "tap btn_Close");
		string[] words = GameApp.levelMgr.GetLevelInfo("levels_daily", GameApp.levelMgr.CurrentDailyLevel)["words"].Children.Select(w => w.Value).ToArray();
		string screen = Board.Solve(words);
		Assert.Contains(AY_Localization.GetText("FinishDailyDialog"), screen);
		Assert.DoesNotContain("btn_Hint", screen);
		Assert.Contains("[HomeScreen]", GameHost.Do("tap btn_Close"));
	}

	static void Home()
	{
		AY_RalbeVex.movedToBack = false;
		GameHost.Start();
		GameHost.Do("tap btn_Close");
	}

	/// <summary>
	/// Logs each lifecycle call in a static list and holds back base.Update until loaded is set, so
	/// the test decides when the screen reports that it has loaded.
	/// </summary>
	class ProbeScreen : AY_ScreenView
	{
		public static List<string> calls = new List<string>();
		public static bool loaded;
		public override void OnInit() { base.OnInit(); calls.Add("Init"); }
		public override void OnLoad(object args) { base.OnLoad(args); calls.Add("Load"); }
		public override void OnEnterBegin() { calls.Add("EnterBegin"); }
		public override void OnEnterEnd() { calls.Add("EnterEnd"); }
		public override void OnExitBegin() { calls.Add("ExitBegin"); }
		public override void OnUnload() { calls.Add("Unload"); }
		protected override void Update() { if (loaded) base.Update(); }
	}
}
