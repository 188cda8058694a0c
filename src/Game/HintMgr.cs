using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;
using System.Collections.Generic;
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
	/// Adds hints; source and tag say where they came from (analytics), interval is the count-up pace of its animation.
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
	/// The goods on sale, from the config's "goods": "id:hints,id:hints" (in shop order).
	/// </summary>
	public static Dictionary<string, int> Goods
	{
		get
		{
			Dictionary<string, int> goods = new Dictionary<string, int>();
			foreach (string item in AY_Data.GetString("appparams", "goods").Split(','))
			{
				string[] parts = item.Split(':');
				if (parts.Length == 2)
				{
					goods[parts[0].Trim()] = int.Parse(parts[1]);
				}
			}
			return goods;
		}
	}

	/// <summary>
	/// Buys through the store (the caller has shown the loading hud); paid adds the goods' hints,
	/// unpaid keeps the goods for a retry and opens ShopFailedDialog.
	/// </summary>
	public static void Buy(string goodsId)
	{
		AY_Store.Buy(goodsId, (bool paid) =>
		{
			AY_ViewManager.SetLoadingHud(false, 8f, false);
			AY_ViewManager.main.SetEnable();
			int hints;
			if (!paid)
			{
				BuyFailedGoodsId = goodsId;
				AY_ViewManager.main.PopupDialogByDef("ShopFailedDialog");
			}
			else if (Goods.TryGetValue(goodsId, out hints))
			{
				IncreaseHint(hints, 1, goodsId, 0.017f);
			}
		});
	}

	public static void TryBuyAgain(string goodsId)
	{
		Buy(goodsId);
	}
}
