using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public static class ParamsUtils
{
	private static Dictionary<string, object> defaults = new Dictionary<string, object>
	{
		{ "share_gift_hint", 3 },
		{ "levelup_reward", 5 },
	};

	public static T GetDefault<T>(string key)
	{
		object value;
		return defaults.TryGetValue(key, out value) ? (T)value : default(T);
	}
}

public static class ADHelper
{
	/// <summary>
	/// Keeps a view clear of the ad banner when its mode asks for it and the banner shows.
	/// </summary>
	public static void RectTransformFitAdBanner(int mode, RectTransform rect)
	{
		AY_ViewUtil.TransformSetBottomOffset(rect, mode > 0 && AY_AdsUtils.IsADBannerAlreadyShow() ? AY_AdsUtils.GetADBannerHeight() : 0);
	}
}

/// <summary>
/// Asks for a rating or a questionnaire once, when the player reaches the config's pack ("rate_pack", "questionnaire_pack").
/// </summary>
public static class RateHelper
{
	static bool RequireOnce(string key, int pack)
	{
		int threshold = AY_Data.GetInt("appparams", key + "_pack", 0);
		if (threshold <= 0 || pack < threshold || AY_Data.GetBool("apprecorder", key + "_asked"))
		{
			return false;
		}
		AY_Data.SetBool("apprecorder", key + "_asked", true, true);
		return true;
	}

	public static bool RequireShowRate(int pack)
	{
		return !AY_Data.GetBool("apprecorder", "Rated") && RequireOnce("rate", pack);
	}

	public static bool RequireShowQuestionnaire(int pack)
	{
		return RequireOnce("questionnaire", pack);
	}

	public static void HandleRateBtnClicked(string from)
	{
		AY_GTA.TrackeventStartClick(from);
		AY_Store.OpenStorePage();
		AY_Data.SetBool("apprecorder", "Rated", true, true);
	}
}

/// <summary>
/// Asks for a rating: its rate button opens the store page.
/// </summary>
public class RateDialog : AY_DialogView
{
	protected override void InitButton()
	{
		BtnActions.Add("btn_Rate", BtnRate);
		base.InitButton();
	}

	void BtnRate()
	{
		RateHelper.HandleRateBtnClicked("RateDialog");
		NormalClose();
	}
}

/// <summary>
/// Shares through AY_Social; only the first successful rewarded share per platform has a reward
/// (it sets "apprecorder" FBShare / TwitterShare).
/// </summary>
public static class ShareHelper
{
	public enum Platform
	{
		Facebook,
		Twitter
	}

	public static void Share(Platform platform, bool withReward, System.Action<bool, bool> callback)
	{
		Post(platform, AY_Localization.GetText("ShareText"), withReward, callback);
	}

	public static void ShareStage(Platform platform, int stage, System.Action<bool, bool> callback)
	{
		Post(platform, string.Format(AY_Localization.GetText("ShareStage"), GameApp.levelMgr.GetMainLevelTitle(stage)), true, callback);
	}

	static void Post(Platform platform, string text, bool withReward, System.Action<bool, bool> callback)
	{
		string key = platform == Platform.Facebook ? "FBShare" : "TwitterShare";
		AY_Social.Share(platform.ToString(), text, null, (bool success) =>
		{
			bool hasReward = withReward && success && !AY_Data.GetBool("apprecorder", key);
			if (hasReward)
			{
				AY_Data.SetBool("apprecorder", key, true, true);
			}
			callback(success, hasReward);
		});
	}
}

/// <summary>
/// Sign-in over AY_Facebook: connect and disconnect events, invites and the leaderboard.
/// </summary>
public static class FBHelper
{
	public static UnityEvent onFBConnect = new UnityEvent();
	public static UnityEvent onFBDisconnect = new UnityEvent();

	public static class FBConnector
	{
		public static bool CheckConnectedAndReach()
		{
			return AY_Facebook.IsLoggedIn && Application.internetReachability != NetworkReachability.NotReachable;
		}
	}

	public static void Login(System.Action done)
	{
		AY_Facebook.Login((bool ok) =>
		{
			if (ok)
			{
				onFBConnect.Invoke();
				done();
			}
		});
	}

	public static void Logout()
	{
		AY_Facebook.Logout();
		onFBDisconnect.Invoke();
	}

	public static void ShowInviteDlg()
	{
		AY_Facebook.Invite(AY_Localization.GetText("InviteText"));
	}

	/// <summary>
	/// Signs the player in when needed, then opens the leaderboard.
	/// </summary>
	public static void ShowLeaderBoard()
	{
		System.Action open = () => AY_ViewManager.main.GotoScreen("LeaderBoardScreen");
		if (AY_Facebook.IsLoggedIn)
		{
			open();
		}
		else
		{
			Login(open);
		}
	}
}
