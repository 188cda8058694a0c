/*
 * Checks the leaderboard, settings, cheat unlock, redeem, shop and more-hint flows, reading the
 * results from the static state of AY_Facebook, AY_Store, AY_AudioMgr, Application and HintMgr.
 * Start resets the sign-in flag, store payment and network before starting the game. Click presses
 * a button and advances one engine step, so in-between states such as the loading HUD can be seen,
 * whereas GameHost.Do lets the screen settle first.
 */
using System.Collections.Generic;
using System.Reflection;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class ServiceTests
{
	// A fresh start on the home screen, signed out, with the store answering unpaid.
	static void Start()
	{
		// These static flags are changed by tests in this class, so they are reset before each
		// start.
		AY_Facebook.IsLoggedIn = false;
		AY_Store.payForTests = false;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		GameHost.Start();
		GameHost.Do("tap btn_Close");
	}

	// A quick tap: one frame, not the host's settle second, so the states in between can be seen.
	static void Click(string name)
	{
		// Finds the clickable object by name, fires its Button click directly and advances a
		// single frame.
		TerminalPlayer.Find<IPointerClickHandler>(name).GetComponent<Button>().OnPointerClick(new PointerEventData());
		Engine.Step();
	}

	static InputField Field()
	{
		return TerminalPlayer.Find<IPointerClickHandler>("CodeInputField").GetComponent<InputField>();
	}

	[Fact]
	public void LeaderBoardSignsInThenShowsTheRankedRows()
	{
		Start();
		Click("btn_LeaderBoard");
		// After 0.3 seconds sign-in is done but the loading HUD still shows; after another second
		// it is gone.
		Engine.Run(0.3f);
		Assert.True(AY_Facebook.IsLoggedIn);
		Assert.Contains("[LoadingHud]", TerminalPlayer.Screen());
		string screen = GameHost.Do("wait 1");
		Assert.DoesNotContain("[LoadingHud]", screen);
		Assert.Contains("[ 1 Player 0 ]", screen);

		List<FBFriend> many = new List<FBFriend>();
		for (int i = 0; i < 60; i++) many.Add(new FBFriend { name = "P" + i, level = i });
		((LeaderBoardScreen)AY_ViewManager.main.GetCurrScreen()).UpdateLBPool(many);
		screen = GameHost.Do("wait 0.1");
		// Of 60 friends only 50 ranks show: rank 50 is P49 and no rank 51 appears.
		Assert.Contains("[ 50 P49 49 ]", screen);
		Assert.DoesNotContain("[ 51 ", screen);
		Assert.Contains("[HomeScreen]", GameHost.Do("tap btn_Back"));
	}

	[Fact]
	public void SettingsButtonsDoWhatTheySay()
	{
		Start();
		AY_Facebook.Invites.Clear();
		Application.OpenedURLs.Clear();
		string screen = GameHost.Do("tap btn_Setting");
		Assert.Contains("Version 1.0.0", screen);
		Assert.Contains("btn_Redeem", screen);
		Assert.DoesNotContain("btn_Logout", screen);
		Assert.DoesNotContain("btn_CheatDialog", screen);

		// Turning sound off, leaving and reopening settings shows that the off state is kept.
		Assert.Contains("Sound: off", GameHost.Do("tap SoundToggle", "tap btn_OutSetting", "tap btn_Setting"));
		Assert.True(AY_AudioMgr.soundMute);
		// lastSound is cleared so the check below sees only the click sound played once sound is
		// back on.
		AY_AudioMgr.lastSound = null;
		Assert.Contains("Sound: on", GameHost.Do("tap SoundToggle"));
		Assert.Equal("OnButtonClick", AY_AudioMgr.lastSound);

		Assert.Contains("[HowToPlayDialog]", GameHost.Do("tap btn_HTPSetting"));
		GameHost.Do("tap btn_Close", "tap btn_Invite", "tap btn_ToAppConfig", "tap btn_Support");
		Assert.Single(AY_Facebook.Invites);
		// Invite, app config and support each act once: there is one invite, and the store page
		// and support URL are opened in that order.
		Assert.Equal(new[] { AY_Store.storePageUrl, AY_WebView.supportUrl }, Application.OpenedURLs);
		Assert.Contains("[RedeemScreen]", GameHost.Do("tap btn_Redeem"));
		Assert.Contains("[HomeScreen]", GameHost.Do("tap btn_Back", "tap btn_OutSetting"));

		// Signed in through the leaderboard, the logout button shows; its dialog signs out and it hides.
		Assert.Contains("btn_Logout", GameHost.Do("tap btn_LeaderBoard", "tap btn_Back", "tap btn_Setting"));
		Assert.Contains("[LogoutDialog]", GameHost.Do("tap btn_Logout"));
		Assert.DoesNotContain("btn_Logout", GameHost.Do("tap btn_Confirm"));
		Assert.False(AY_Facebook.IsLoggedIn);
	}

	[Fact]
	public void CheatButtonNeedsThirtyTapsWithinFifteenSeconds()
	{
		Start();
		// Resets the static cheat flag by reflection so the cheat dialog button starts hidden.
		typeof(SettingScreen).GetField("ifCheat", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		GameHost.Do("tap btn_Setting");
		Click("btn_Cheat");
		// 16 seconds is past the 15-second window.
		Engine.Run(16);
		// Too late: the count starts again, this tap not counted.
		Click("btn_Cheat");
		// The tap above is not counted, so these make 29 counted taps, one short; the 30th below
		// opens the dialog.
		for (int i = 0; i < 29; i++) Click("btn_Cheat");
		Assert.DoesNotContain("btn_CheatDialog", GameHost.Do("wait 0.1"));
		Click("btn_Cheat");
		Assert.Contains("[CheatDialog]", GameHost.Do("tap btn_CheatDialog"));
		GameHost.Do("tap btn_WinMainPanel", "tap btn_CheatDialog", "tap btn_WinAllPanel");
		Assert.True(GameApp.player._win_main_panel_test);
		Assert.True(GameApp.player._win_all_panel_test);
	}

	[Fact]
	public void RedeemSendsACodeAndIsUsableAgainAfterTheAnswer()
	{
		Start();
		GameHost.Do("tap btn_Setting", "tap btn_Redeem");
		RedeemScreen redeem = (RedeemScreen)AY_ViewManager.main.GetCurrScreen();
		Image image = Field().GetComponent<Image>();
		// Sending with an empty field sets the field to NullColor with no loading HUD; half a
		// second later it is back to NormalColor.
		Click("btn_ExcuteRedeem");
		Assert.Equal(redeem.NullColor, image.color);
		Assert.DoesNotContain("[LoadingHud]", GameHost.Do("wait 0.5"));
		Assert.Equal(redeem.NormalColor, image.color);

		GameHost.Do("tap CodeInputField", "type GIFT2024");
		InputField field = Field();
		Click("btn_ExcuteRedeem");
		Assert.Contains("[LoadingHud]", TerminalPlayer.Screen());
		// While the request is pending, the HUD shows and the field is locked.
		Assert.False(field.IsInteractable());
		string screen = GameHost.Do("wait 1");
		Assert.DoesNotContain("[LoadingHud]", screen);
		Assert.True(field.IsInteractable());
		Assert.Contains("GIFT2024", screen);
		Assert.Contains("[SettingScreen]", GameHost.Do("tap btn_Back"));
	}

	[Fact]
	public void RedeemFieldKeepsOnlyLettersAndDigitsUpperCased()
	{
		Start();
		GameHost.Do("tap btn_Setting", "tap btn_Redeem", "tap CodeInputField", "type ab-12 c!é9");
		// The '-', '!', 'é' and spaces are dropped and the rest is upper-cased, giving AB12C9.
		Assert.Equal("AB12C9", Field().text);
	}

	[Fact]
	public void ShopBuyAnsweredUnpaidOpensTheFailedDialog()
	{
		Start();
		string screen = GameHost.Do("tap btn_Shop");
		Assert.Contains("btn_hints_10", screen);
		Assert.Contains("btn_hints_50", screen);
		// Click is used instead of a tap so the HUD can be seen before the store answers.
		Click("btn_hints_10");
		Assert.Contains("[LoadingHud]", TerminalPlayer.Screen());
		screen = GameHost.Do("wait 1");
		Assert.DoesNotContain("[LoadingHud]", screen);
		Assert.Contains("[ShopFailedDialog]", screen);
		Assert.Equal("hints_10", HintMgr.BuyFailedGoodsId);
		// The failed buy leaves the starting 5 hints and records hints_10 as the goods to retry.
		Assert.Equal(5, HintMgr.hintCount);
	}

	[Fact]
	public void FailedPurchaseRetriesTheSameGoodsUntilPaid()
	{
		Start();
		AY_Store.Purchases.Clear();
		GameHost.Do("tap btn_Shop", "tap btn_hints_50", "wait 1");
		Assert.Contains("[ShopFailedDialog]", GameHost.Do("tap btn_StoreTryAgain", "wait 1"));
		AY_Store.payForTests = true;
		string screen = GameHost.Do("tap btn_StoreTryAgain", "wait 1");
		AY_Store.payForTests = false;
		Assert.DoesNotContain("[ShopFailedDialog]", screen);
		// The first retry is unpaid and the second is paid, so the store sees three hints_50
		// purchases including the first try.
		Assert.Equal(new[] { "hints_50", "hints_50", "hints_50" }, AY_Store.Purchases);
		// 5 starting hints plus 50 gives 55.
		Assert.Equal(55, HintMgr.hintCount);
		Assert.Contains("  55\n", GameHost.Do("tap btn_Close"));
	}

	[Fact]
	public void MoreHintSharesRewardOncePerPlatformThenOffersTheShop()
	{
		Start();
		AY_ViewManager.main.PopupDialogByDef("MoreHintDialog");
		GameHost.Do("wait 1", "tap btn_ShareFacebook", "wait 1");
		// The Facebook share gives 3 hints: 5 becomes 8.
		Assert.Equal(8, HintMgr.hintCount);
		AY_ViewManager.main.PopupDialogByDef("MoreHintDialog");
		// Once used, Facebook sharing is no longer offered.
		Assert.DoesNotContain("btn_ShareFacebook", GameHost.Do("wait 1"));
		GameHost.Do("tap btn_ShareTwitter", "wait 1");
		Assert.Equal(11, HintMgr.hintCount);
		AY_ViewManager.main.PopupDialogByDef("MoreHintDialog");
		// With both shares used, the dialog offers the shop.
		Assert.Contains("[ShopDialog]", GameHost.Do("wait 1", "tap btn_Shop"));
	}
}
