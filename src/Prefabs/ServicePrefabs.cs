/*
 * Builds, in code, the prefab trees for the leaderboard, settings and redeem screens and for the
 * shop, shop-failed, more-hint, logout and cheat dialogs. ViewPrefabs.Get finds each method by
 * name, calls it once, and caches the result under its inactive holder. AY_ViewManager.CreateView
 * later clones that result. Screens start from View, and dialogs start from PlainDialog, which
 * already adds the background, the text and btn_Close. Buttons are only named here:
 * AY_ViewBase.InitButton routes each click by the button's GameObject name, so renaming a button
 * changes which action it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public static partial class ViewPrefabs
{
	static GameObject LeaderBoardScreen()
	{
		LeaderBoardScreen screen = View<LeaderBoardScreen>("LeaderBoardScreen");
		Transform t = screen.transform;
		Label(t, "Title", AY_Localization.GetText("LeaderBoard"));
		GameObject pool = Node("LBPool", t);
		pool.AddComponent<VerticalLayoutGroup>();
		screen.LBPool = (RectTransform)pool.transform;
		// The row template hangs under the inactive prefab holder, not under the screen. So it
		// never shows, takes no place in LBPool's layout, and is left out when the screen is
		// cloned, while the clone's LBPrefab still points at this one row. holder is set only once
		// ViewPrefabs.Get has run, so these builders must be reached through it.
		GameObject row = Node("LBRow", holder.transform);
		row.AddComponent<HorizontalLayoutGroup>();
		U_LBPrefab lb = row.AddComponent<U_LBPrefab>();
		lb.m_Rank = Label(row.transform, "Rank", string.Empty);
		lb.m_Name = Label(row.transform, "Name", string.Empty);
		lb.m_Level = Label(row.transform, "Level", string.Empty);
		screen.LBPrefab = row;
		Btn(t, "btn_Invite", AY_Localization.GetText("Invite"));
		Btn(t, "btn_Back", AY_Localization.GetText("Back"));
		return screen.gameObject;
	}

	static GameObject SettingScreen()
	{
		SettingScreen screen = View<SettingScreen>("SettingScreen");
		Transform t = screen.transform;
		Label(t, "Title", AY_Localization.GetText("Setting"));
		AY_Toggle sound = Node("SoundToggle", t).AddComponent<AY_Toggle>();
		sound.onGraphic = Label(sound.transform, "On", AY_Localization.GetText("SoundOn")).gameObject;
		sound.offGraphic = Label(sound.transform, "Off", AY_Localization.GetText("SoundOff")).gameObject;
		screen.SoundToggle = sound;
		Btn(t, "btn_HTPSetting", AY_Localization.GetText("HowToPlay"));
		Btn(t, "btn_Invite", AY_Localization.GetText("Invite"));
		Btn(t, "btn_ToAppConfig", AY_Localization.GetText("RateUs"));
		Btn(t, "btn_Support", AY_Localization.GetText("Support"));
		screen.supportCodeBtn = Btn(t, "btn_Redeem", AY_Localization.GetText("Redeem")).gameObject;
		screen.LogoutBtn = Btn(t, "btn_Logout", AY_Localization.GetText("Logout")).gameObject;
		screen.CheatBtn = Btn(t, "btn_CheatDialog", AY_Localization.GetText("CheatDialog")).gameObject;
		// The version line is the hidden cheat button.
		screen.VerText = Label(Btn(t, "btn_Cheat", null).transform, "Text", string.Empty);
		Btn(t, "btn_OutSetting", AY_Localization.GetText("Back"));
		return screen.gameObject;
	}

	static GameObject RedeemScreen()
	{
		RedeemScreen screen = View<RedeemScreen>("RedeemScreen");
		Transform t = screen.transform;
		Label(t, "Title", AY_Localization.GetText("Redeem"));
		GameObject field = Node("CodeInputField", t);
		field.AddComponent<Image>();
		InputField input = field.AddComponent<InputField>();
		input.textComponent = Label(field.transform, "Text", string.Empty);
		// InputField shows the placeholder only while the typed text is empty.
		input.placeholder = Label(field.transform, "Placeholder", AY_Localization.GetText("RedeemCode"));
		screen.CodeInputField = input;
		screen.NullColor = new Color(1, 0.5f, 0.5f, 1);
		screen.InputColor = new Color(0.9f, 0.9f, 0.9f, 1);
		Btn(t, "btn_ExcuteRedeem", AY_Localization.GetText("RedeemSend"));
		Btn(t, "btn_Back", AY_Localization.GetText("Back"));
		return screen.gameObject;
	}

	static GameObject ShopDialog()
	{
		ShopDialog dialog = PlainDialog<ShopDialog>("ShopDialog");
		// Makes one buy button per HintMgr.Goods entry, named btn_ plus the key, with the value
		// filling {0} of the ShopBuy text. A key hint10 with value 10 gives btn_hint10. The set of
		// buttons is fixed when the prefab is first built and cached.
		foreach (KeyValuePair<string, int> goods in HintMgr.Goods)
		{
			Btn(dialog.transform, "btn_" + goods.Key, AY_Localization.GetText("ShopBuy", new string[] { goods.Value.ToString() }));
		}
		return dialog.gameObject;
	}

	static GameObject ShopFailedDialog()
	{
		ShopFailedDialog dialog = PlainDialog<ShopFailedDialog>("ShopFailedDialog");
		Btn(dialog.transform, "btn_StoreTryAgain", AY_Localization.GetText("TryAgain"));
		return dialog.gameObject;
	}

	static GameObject MoreHintDialog()
	{
		MoreHintDialog dialog = PlainDialog<MoreHintDialog>("MoreHintDialog");
		Transform t = dialog.transform;
		// The count comes from appparams when that section has share_gift_hint, otherwise from
		// ParamsUtils' default, and is baked into the label at build time.
		string gift = AY_Data.GetInt("appparams", "share_gift_hint", ParamsUtils.GetDefault<int>("share_gift_hint")).ToString();
		Label(t, "Share", AY_Localization.GetText("MoreHintShare", new string[] { gift }));
		Btn(t, "btn_ShareFacebook", AY_Localization.GetText("ShareFacebook"));
		Btn(t, "btn_ShareTwitter", AY_Localization.GetText("ShareTwitter"));
		Btn(t, "btn_Shop", AY_Localization.GetText("Shop"));
		return dialog.gameObject;
	}

	static GameObject LogoutDialog()
	{
		LogoutDialog dialog = PlainDialog<LogoutDialog>("LogoutDialog");
		Btn(dialog.transform, "btn_Confirm", AY_Localization.GetText("Logout"));
		return dialog.gameObject;
	}

	static GameObject CheatDialog()
	{
		CheatDialog dialog = PlainDialog<CheatDialog>("CheatDialog");
		Btn(dialog.transform, "btn_WinMainPanel", AY_Localization.GetText("CheatWinMain"));
		Btn(dialog.transform, "btn_WinAllPanel", AY_Localization.GetText("CheatWinAll"));
		return dialog.gameObject;
	}
}
