using RalbeVex.Public;
using UnityEngine;
using UnityEngine.Events;

// The player's hints: AY_ItemMgr's "hint" item, bought through the store.
public static class HintMgr
{
	public static UnityEvent<int> onHintIncrease = new UnityEvent<int>();
	public static UnityEvent<int> onHintDecrease = new UnityEvent<int>();
	// (feedback, buyId): 0 bought or restored, 1 failed, 2 deferred.
	public static UnityEvent<int, int> onBuyResult = new UnityEvent<int, int>();

	static HintMgr()
	{
		AY_ItemMgr.onItemAdded += (name, n) => { if (name == "hint" && n > 0) onHintIncrease.Invoke(n); };
	}

	public static int hintCount
	{
		get { return AY_ItemMgr.GetItemCount("hint"); }
	}

	// A new install gets gameparams' init_hint hints (once; not when migrated data brought some).
	public static void Init()
	{
		if (AY_Data.GetBool("apprecorder", "HintInit", false)) return;
		AY_Data.SetBool("apprecorder", "HintInit", true, true);
		if (hintCount == 0)
			AY_ItemMgr.SetItemCount("hint", AY_Data.GetInt("gameparams", "init_hint", ParamsUtils.GetDefault<int>("init_hint")), true);
	}

	// source, tag and extra describe where the hints came from (for analytics).
	public static void IncreaseHint(int n, int source = 0, string tag = null, int extra = 0)
	{
		AY_ItemMgr.AddItemCount("hint", n, true);
	}

	public static void DecreaseHint(int n)
	{
		AY_ItemMgr.AddItemCount("hint", -Mathf.Min(n, hintCount), true);
		onHintDecrease.Invoke(n);
	}

	public static void BuyHint(string goodsId)
	{
		AY_IAPMgr.Buy(goodsId, (feedback, buyId) =>
		{
			if (feedback == 0) IncreaseHint(AY_IAPMgr.GetProductHints(goodsId), 1, goodsId);
			onBuyResult.Invoke(feedback, buyId);
		});
	}

	public static void TryBuyAgain(int buyId)
	{
		AY_IAPMgr.TryBuyAgain(buyId);
	}

	public static void CancelBuy(int buyId)
	{
		AY_IAPMgr.CancelBuy(buyId);
	}
}
