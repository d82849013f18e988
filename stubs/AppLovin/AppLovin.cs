// Stand-in for the AppLovin plug-in: blank ads whose events reach the listener object by name through SendMessage, as the plug-in's do.
using RalbeVex.Public;
using UnityEngine;

public static class AppLovin
{
	static string s_Listener, s_SdkKey;
	static bool s_Initialized, s_Interstitial, s_Rewarded;

	public static void SetUnityAdListener(string objectName) { s_Listener = objectName; }
	public static void SetSdkKey(string key) { s_SdkKey = key; }
	public static void InitializeSdk() { s_Initialized = !string.IsNullOrEmpty(s_SdkKey); }

	// Loads need an initialized SDK and the network; an ad is ready one frame after its request.
	static void Load(System.Action ready) { if (s_Initialized && AY_Api.Online) AY_Later.After(0, ready); }

	public static void PreloadInterstitial() { Load(() => s_Interstitial = true); }
	public static bool HasPreloadedInterstitial() { return s_Interstitial; }
	public static void LoadRewardedInterstitial() { Load(() => s_Rewarded = true); }
	public static bool IsIncentInterstitialReady() { return s_Rewarded; }

	public static void ShowInterstitial()
	{
		if (!s_Interstitial) return;
		s_Interstitial = false;
		Debug.Log("[ads] applovin interstitial shown");
		Send("DISPLAYEDINTER");
		AY_Later.After(1f, () => Send("HIDDENINTER"));
	}

	// The video plays two seconds and is watched to the end.
	public static void ShowRewardedInterstitial()
	{
		if (!s_Rewarded) return;
		s_Rewarded = false;
		Debug.Log("[ads] reward video shown");
		Send("DISPLAYEDREWARDED");
		AY_Later.After(2f, () =>
		{
			Send("VIDEOSTOPPED");
			Send("REWARDAPPROVEDINFO|1|reward");
			Send("HIDDENREWARDED");
		});
	}

	static void Send(string evt)
	{
		GameObject listener = GameObject.Find(s_Listener);
		if (listener) listener.SendMessage("onAppLovinEventReceived", evt);
	}
}
