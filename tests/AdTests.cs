using System;
using System.IO;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using RalbeVex.Private;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

public class AdTests
{
	const string Level1 = "swipe 0,1 0,0 1,1 1,0";

	static StringWriter CaptureLog()
	{
		var log = new StringWriter();
		Console.SetOut(log);
		return log;
	}

	[Fact]
	public void LevelShowsTheBannerAndAWinAnInterstitialThatPausesTheGame()
	{
		if (TestGame.Isolate(this)) return;
		var log = CaptureLog();
		var host = TestGame.Start();
		host.Run("tap BtnMainLevel", "tap 0", "tap 0", "back");
		Assert.Contains("[ads] banner shown", log.ToString());
		Assert.Contains("WinSubLevelDialog", host.Run(Level1));
		Assert.Matches(@"banner hidden\s+\[ads\] interstitial shown\s+\[ads\] game paused[^>]*interstitial closed\s+\[ads\] game resumed[^>]*banner shown", log.ToString());
	}

	[Fact]
	public void NoBannerNorInterstitialWithAdsRemoved()
	{
		if (TestGame.Isolate(this)) return;
		string data = TestGame.NewFolder();
		File.WriteAllText(Path.Combine(data, "sys.json"), "{\"is_removeads\": 1}");
		var log = CaptureLog();
		Assert.Contains("WinSubLevelDialog", TestGame.Start(data).Run("tap BtnMainLevel", "tap 0", "tap 0", "back", Level1, "wait 2"));
		Assert.DoesNotContain("[ads] banner", log.ToString());
		Assert.DoesNotContain("interstitial", log.ToString());
	}

	[Fact]
	public void WatchAdButtonGivesTheRewardHintsAndHides()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, TestGame.AdServer());
		string won = host.Run("tap BtnDailyLevel", "back", "swipe 1,2 0,1 1,0 0,0", "swipe 1,1 2,2 1,2 2,1 2,0", "show");
		Assert.Contains("FinishDailyDialog", won);
		Assert.Contains("m_HintCountText: 4", won);
		Assert.Contains("m_HintCountText: 5", host.Run("tap BtnWatchAd", "wait 1", "show"));
		Assert.Contains("BtnWatchAd is hidden", host.Run("tap BtnWatchAd"));
	}

	[Fact]
	public void BannerShowsOnlyWhileEverySourceWantsIt()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		host.Run("tap BtnMainLevel", "tap 0", "tap 0");
		Assert.True(AY_AdMob.IsBannerShow());
		AY_AdMob.HideBanner(true, "interstitial");
		AY_AdMob.ShowBanner();
		Assert.False(AY_AdMob.IsBannerShow());
		AY_AdMob.ShowBanner(true, "interstitial");
		Assert.True(AY_AdMob.IsBannerShow());
		// Off the play screen the game's source holds the banner down.
		host.Run("back", "back");
		AY_AdMob.ShowBanner(true, "interstitial");
		Assert.False(AY_AdMob.IsBannerShow());
	}

	[Fact]
	public void FailedInterstitialLoadIsRetriedFiveTimes()
	{
		if (TestGame.Isolate(this)) return;
		BlankAd.failLoads = true;
		AY_DebugForAY.enabled = true;
		var log = CaptureLog();
		var host = TestGame.Start();
		Func<int> fails = () => Regex.Matches(log.ToString(), "HandleInterstitialFailedToLoad").Count;
		host.Run("wait 1");
		Assert.Equal(6, fails());
		// A later request loads again, once.
		ADHelper.ShowADInterstitial("default");
		host.Run("wait 1");
		Assert.Equal(7, fails());
		BlankAd.failLoads = false;
		ADHelper.ShowADInterstitial("default");
		host.Run("wait 1");
		ADHelper.ShowADInterstitial("default");
		Assert.Contains("[ads] interstitial shown", log.ToString());
	}

	[Fact]
	public void RewardFollowsTheListenersEvents()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, TestGame.AdServer());
		var listener = GameObject.Find("AY_AppLovinListener");
		Func<string, int> watch = events =>
		{
			int before = AY_ItemMgr.GetItemCount("hint");
			foreach (var e in events.Split(' '))
				if (e == "wait") host.Run("wait 1");
				else listener.SendMessage("onAppLovinEventReceived", e);
			host.Run("wait 1");
			return AY_ItemMgr.GetItemCount("hint") - before;
		};
		Assert.Equal(1, watch("DISPLAYEDREWARDED VIDEOSTOPPED HIDDENREWARDED"));
		Assert.Equal(0, watch("DISPLAYEDREWARDED VIDEOSTOPPED USERCLOSEDEARLY HIDDENREWARDED"));
		Assert.Equal(1, watch("DISPLAYEDREWARDED USERCLOSEDEARLY CLICKED VIDEOSTOPPED HIDDENREWARDED"));
		Assert.Equal(0, watch("DISPLAYEDREWARDED HIDDENREWARDED"));
		// Events outside the half-second window after the display are dropped.
		Assert.Equal(0, watch("DISPLAYEDREWARDED wait VIDEOSTOPPED HIDDENREWARDED"));
	}
}
