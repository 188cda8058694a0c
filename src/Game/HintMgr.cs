using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;
using SimpleJSON;
using SYVORIX.UIFrame;

/// <summary>
/// The player's hints ("apprecorder"/"HintCount", starting at the config's "init_hint") and buying more through the store.
/// </summary>
public static class HintMgr
{
	public class HintEvent : UnityEvent<int> { }

	public static HintEvent onHintIncrease = new HintEvent();
	public static HintEvent onHintDecrease = new HintEvent();
	public static string BuyFailedGoodsId;

	public static void Init()
	{
		onHintIncrease = new HintEvent();
		onHintDecrease = new HintEvent();
		BuyFailedGoodsId = null;
	}

	public static int hintCount
	{
		get { return AY_Data.GetInt("apprecorder", "HintCount", AY_Data.GetInt("appparams", "init_hint", 0)); }
		private set { AY_Data.SetInt("apprecorder", "HintCount", value, true); }
	}

	/// <summary>
	/// Adds hints; source and tag say where they came from (analytics), interval is the count-up pace of the real game's animation.
	/// </summary>
	public static void IncreaseHint(int count, int source, string tag, float interval)
	{
		hintCount = hintCount + count;
		onHintIncrease.Invoke(hintCount);
	}

	/// <summary>
	/// Spends one hint and counts it against the level being played.
	/// </summary>
	public static void DecreaseHint()
	{
		hintCount = hintCount - 1;
		GameApp.player.HintUsedInCurrentLevel();
		onHintDecrease.Invoke(hintCount);
	}

	/// <summary>
	/// The goods on sale, from the config: [{"id":..., "hints":..., "price":...}].
	/// </summary>
	public static JSONNode Goods
	{
		get { return JSONNode.Parse(AY_Data.GetString("appparams", "goods", "[]")); }
	}

	public static void Buy(string goodsId)
	{
		AY_ViewManager.main.SetDisable();
		AY_ViewManager.SetLoadingHud(true, 8f, false);
		AY_Store.Buy(goodsId, (bool paid) =>
		{
			AY_ViewManager.SetLoadingHud(false, 8f, false);
			AY_ViewManager.main.SetEnable();
			if (paid)
			{
				foreach (JSONNode goods in Goods.Children)
				{
					if (goods["id"].Value == goodsId)
					{
						IncreaseHint(goods["hints"].AsInt, 1, goodsId, 0.017f);
					}
				}
			}
			else
			{
				BuyFailedGoodsId = goodsId;
				AY_ViewManager.main.PopupDialogByDef("ShopFailedDialog");
			}
		});
	}

	public static void TryBuyAgain(string goodsId)
	{
		Buy(goodsId);
	}
}
