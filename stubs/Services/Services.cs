// Stand-ins for the outside services the game talks to: analytics, ads, local notifications, the web view and the OS.
// They post nowhere: what the game sent is recorded so a player or a test can see it.
using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Public
{
	// Analytics: events are recorded and logged.
	public static class AY_GTA
	{
		public static readonly List<string> Events = new List<string>();

		static void Track(string name, params object[] args)
		{
			string e = name + "(" + string.Join(", ", args) + ")";
			Events.Add(e);
			Debug.Log("[analytics] " + e);
		}

		public static void TrackeventDailyLevelEnter(object state, string from) { Track("DailyLevelEnter", state, from); }
		public static void TrackeventLevelBegin(int level, int mapSize, string words) { Track("LevelBegin", level, mapSize, words); }
		public static void TrackeventLevelEnd(int result, int a, int tries, int b) { Track("LevelEnd", result, a, tries, b); }
		public static void TrackeventShare(string platform, string what, string id) { Track("Share", platform, what, id); }
		public static void TrackeventStartClick(string button) { Track("StartClick", button); }
		public static void TrackeventTutorialView(string tutorial, string from) { Track("TutorialView", tutorial, from); }
	}

	// Ads: no banner is ever shown, so its height is 0.
	public static class AY_AdsUtils
	{
		public static bool IsADBannerAlreadyShow() { return false; }
		public static float GetADBannerHeight() { return 0; }
		public static void HideADBanner(bool hide) { }
	}

	// Local notifications: none are registered.
	public static class AY_Notification
	{
		public static int IsLocalRegistered() { return 0; }
	}

	// Web view: the support page URL is recorded.
	public static class AY_WebView
	{
		public static string supportUrl = "https://support.example.invalid/";
		public static void ShowSupport() { Application.OpenURL(supportUrl); }
	}

	// The OS: app version before the update (0 on a new install), back to the home screen, support mail.
	public static class AY_RalbeVex
	{
		public static int versionBeforeUpdate;
		public static bool movedToBack;

		public static int GetVersionBeforeUpdate() { return versionBeforeUpdate; }
		public static void MoveTaskToBack() { movedToBack = true; }
		public static void SendSupportMail() { Application.OpenURL("mailto:support@example.invalid"); }
	}
}

namespace RalbeVex.Public
{
	// Store/billing: every purchase answers unpaid; only a test's own call may set payForTests.
	public static class AY_Store
	{
		public static bool payForTests;
		public static readonly List<string> Purchases = new List<string>();
		public static string storePageUrl = "market://details?id=example.invalid";

		public static void Buy(string goodsId, System.Action<bool> callback)
		{
			Purchases.Add(goodsId);
			UnityHost.Engine.RunLater(() => callback(payForTests), 10);
		}

		public static void OpenStorePage() { Application.OpenURL(storePageUrl); }
	}

	// Sign-in: signs in a local player on request; invites are recorded.
	public static class AY_Facebook
	{
		public static bool IsLoggedIn;
		public static string UserName = "Player";
		public static readonly List<string> Invites = new List<string>();

		public static void Login(System.Action<bool> callback)
		{
			IsLoggedIn = Application.internetReachability != NetworkReachability.NotReachable;
			UnityHost.Engine.RunLater(() => callback(IsLoggedIn), 5);
		}
		public static void Logout() { IsLoggedIn = false; }
		public static void Invite(string text) { Invites.Add(text); }
	}

	// Social share (Facebook, Twitter, email, SMS): posts nowhere, reports success, records what was shared.
	public static class AY_Social
	{
		public static readonly List<string> Shares = new List<string>();

		public static void Share(string platform, string text, string imagePath, System.Action<bool> callback)
		{
			Shares.Add(platform + ": " + text + (imagePath != null ? " [" + imagePath + "]" : string.Empty));
			UnityHost.Engine.RunLater(() => callback(true), 5);
		}
	}
}
