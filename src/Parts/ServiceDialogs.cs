using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// The shop: one "btn_" + goods id button per goods of the config; buying goes through HintMgr.
/// </summary>
public class ShopDialog : AY_DialogView
{
	public override void OnInit()
	{
		foreach (string id in HintMgr.Goods.Keys)
		{
			string goodsId = id;
			BtnActions.Add("btn_" + goodsId, () => BuyGoods(goodsId));
		}
		base.OnInit();
	}

	void BuyGoods(string goodsId)
	{
		AY_ViewManager.main.SetDisable();
		AY_ViewManager.SetLoadingHud(true, 8f, false);
		HintMgr.Buy(goodsId);
	}
}

/// <summary>
/// Out of hints: share on a platform not shared on yet (the first share per platform gives
/// share_gift_hint hints), or go to the shop.
/// </summary>
public class MoreHintDialog : AY_DialogView
{
	public override void OnInit()
	{
		BtnActions.Add("btn_ShareFacebook", () => Share(ShareHelper.Platform.Facebook, "_1"));
		BtnActions.Add("btn_ShareTwitter", () => Share(ShareHelper.Platform.Twitter, "_2"));
		BtnActions.Add("btn_Shop", BtnShop);
		transform.Find("btn_ShareFacebook").gameObject.SetActive(!AY_Data.GetBool("apprecorder", "FBShare"));
		transform.Find("btn_ShareTwitter").gameObject.SetActive(!AY_Data.GetBool("apprecorder", "TwitterShare"));
		base.OnInit();
	}

	void Share(ShareHelper.Platform platform, string tag)
	{
		SetDisable();
		ShareHelper.Share(platform, true, (bool success, bool hasReward) =>
		{
			if (hasReward)
			{
				int gift = AY_Data.GetInt("appparams", "share_gift_hint", ParamsUtils.GetDefault<int>("share_gift_hint"));
				HintMgr.IncreaseHint(gift, 3, gift + tag, 0.017f);
			}
			NormalClose();
		});
	}

	void BtnShop()
	{
		viewManager.CloseCurrDialog();
		viewManager.PopupDialogByDef("ShopDialog");
	}
}

/// <summary>
/// Confirms signing out.
/// </summary>
public class LogoutDialog : AY_DialogView
{
	public override void OnInit()
	{
		BtnActions.Add("btn_Confirm", () =>
		{
			FBHelper.Logout();
			NormalClose();
		});
		base.OnInit();
	}
}

/// <summary>
/// Test panels: the next win shows the pack finished or the game finished screen.
/// </summary>
public class CheatDialog : AY_DialogView
{
	public override void OnInit()
	{
		BtnActions.Add("btn_WinMainPanel", () =>
		{
			GameApp.player._win_main_panel_test = true;
			NormalClose();
		});
		BtnActions.Add("btn_WinAllPanel", () =>
		{
			GameApp.player._win_all_panel_test = true;
			NormalClose();
		});
		base.OnInit();
	}
}
