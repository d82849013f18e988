// Stand-in for the RalbeVex SDK's ad helpers: remove-ads state, reward ads, the banner's button and background.
using System;
using RalbeVex.Private;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalbeVex.Public
{
	public class AdsReward
	{
		public double Amount;
		public string Type;
	}

	public abstract class AY_BaseRewardAds
	{
		public abstract string adProvider { get; }
		public abstract void Init();
		public abstract void LoadRewardAds();
		public abstract bool IsRewardAdLoaded();
		public abstract void ShowRewardAd();

		// ret 0: the reward was earned.
		public virtual void OnRewardAdComplete(int ret, AdsReward reward) { AY_AdsUtils.OnRewardAdComplete(this, ret); }
	}

	public static class AY_AdsUtils
	{
		// The reward-ad provider (ADHelper sets it).
		public static AY_BaseRewardAds rewardAds;
		static Action<int> s_RewardCallback;
		static GameObject s_BannerButton, s_BannerBG;

		public static bool IsRemoveAds() { return AY_Data.GetInt(AY_Data.STR_SYS, "is_removeads") > 0; }

		public static JSONNode GetRewardAdData()
		{
			var data = new JSONClass();
			data["item"] = "hint";
			data["item_count"] = AY_Data.GetInt("appparams", "rv_reward", ParamsUtils.GetDefault<int>("rv_reward"));
			return data;
		}

		// Answers 0 when rewarded (the rv_reward hints are granted first), 1 when not, 2 when no ad is ready.
		public static void ShowRewardAd(Action<int> cb)
		{
			if (rewardAds == null || !rewardAds.IsRewardAdLoaded())
			{
				Debug.Log("[ads] no reward video ready");
				if (rewardAds != null) rewardAds.LoadRewardAds();
				if (cb != null) cb(2);
				return;
			}
			s_RewardCallback = cb;
			rewardAds.ShowRewardAd();
		}

		internal static void OnRewardAdComplete(AY_BaseRewardAds provider, int ret)
		{
			var data = GetRewardAdData();
			if (ret == 0)
				AY_ItemMgr.AddItemCount(data["item"], data["item_count"].AsInt, true);
			Debug.Log("[ads] reward video " + (ret == 0 ? "rewarded" : "not rewarded"));
			var cb = s_RewardCallback;
			s_RewardCallback = null;
			provider.LoadRewardAds();
			if (cb != null) cb(ret);
		}

		// The button marks the banner's place while it loads; a click reaches the app.
		public static void ShowADBannerButton() { BannerObject(ref s_BannerButton, "ADBannerButton", typeof(AY_ADBannerButton)).SetActive(true); }
		public static void HideADBannerButton() { if (s_BannerButton) s_BannerButton.SetActive(false); }
		public static void ShowADBannerBG() { BannerObject(ref s_BannerBG, "ADBannerBG", typeof(Image)).SetActive(true); }
		public static void HideADBannerBG() { if (s_BannerBG) s_BannerBG.SetActive(false); }

		static GameObject BannerObject(ref GameObject go, string name, Type component)
		{
			if (!go)
			{
				go = new GameObject(name, component);
				GameObject canvas = AY_Utils.GetCanvasRoot();
				if (canvas) go.transform.SetParent(canvas.transform, false);
				var rect = (RectTransform)go.transform;
				rect.sizeDelta = new Vector2(canvas ? ((RectTransform)canvas.transform).sizeDelta.x : Screen.width, AY_AdMob.GetSmartAdBannerHeightPx());
			}
			return go;
		}

		public static void PauseGame()
		{
			Time.timeScale = 0;
			Debug.Log("[ads] game paused");
		}

		public static void ResumeGame()
		{
			Time.timeScale = 1;
			Debug.Log("[ads] game resumed");
		}

		static string Placement(JSONNode adData) { return adData == null ? "" : adData["placement"].Value; }

		public static void RecordScreenAdShowed(JSONNode adData, string provider)
		{
			Debug.Log("[ads] " + provider + " screen ad shown: " + Placement(adData));
		}

		public static void RecordScreenAdClicked(JSONNode adData, string provider)
		{
			Debug.Log("[ads] " + provider + " screen ad clicked: " + Placement(adData));
		}
	}

	public class AY_ADBannerButton : MonoBehaviour, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			if (AY_BaseGameApp.main) AY_BaseGameApp.main.BannerButtonClicked();
		}
	}
}
