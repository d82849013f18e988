/*
 * Exercises the game's advertising through a scripted host. Each test first asks TestGame.Isolate
 * whether to skip. It then starts the game, with a data folder or an ad server where one is given,
 * and drives it with text commands such as tap, swipe, back, wait and net. It checks the captured
 * log's [ads] lines, the AY_AdMob banner state, or the hint count from AY_ItemMgr. Two tests also
 * call the ad classes directly: one hides and shows the banner, the other requests interstitials.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using RalbeVex.Private;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// A single swipe that, on the first level's play screen, wins it and brings up
	/// WinSubLevelDialog, as the first two tests assert.
	/// </summary>
	const string Level1 = "swipe 0,1 0,0 1,1 1,0";

	[Fact]
	public void LevelShowsTheBannerAndAWinAnInterstitialThatPausesTheGame()
	{
		if (TestGame.Isolate(this)) return;
		var log = TestGame.CaptureLog();
		var host = TestGame.Start();
		host.Run("tap BtnMainLevel", "tap 0", "tap 0", "back");
		Assert.Contains("[ads] banner shown", log.ToString());
		Assert.Contains("WinSubLevelDialog", host.Run(Level1));
		// The regex fixes the order. The banner hides before the interstitial shows and the game
		// pauses with it; after the close the game resumes and the banner returns. [^>]* lets
		// other text sit between the entries, but none containing '>'.
		Assert.Matches(@"banner hidden\s+\[ads\] interstitial shown\s+\[ads\] game paused[^>]*interstitial closed\s+\[ads\] game resumed[^>]*banner shown", log.ToString());
	}

	[Fact]
	public void NoBannerNorInterstitialWithAdsRemoved()
	{
		if (TestGame.Isolate(this)) return;
		string data = TestGame.NewFolder();
		// Written before Start, so the game starts with the saved remove-ads flag already set.
		File.WriteAllText(Path.Combine(data, "sys.json"), "{\"is_removeads\": 1}");
		var log = TestGame.CaptureLog();
		// The trailing wait 2 runs two more seconds after the win before the log is searched for
		// any interstitial.
		Assert.Contains("WinSubLevelDialog", TestGame.Start(data).Run("tap BtnMainLevel", "tap 0", "tap 0", "back", Level1, "wait 2"));
		Assert.DoesNotContain("[ads] banner", log.ToString());
		Assert.DoesNotContain("interstitial", log.ToString());
	}

	[Fact]
	public void BannerShowsOnlyWhileEverySourceWantsIt()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		host.Run("tap BtnMainLevel", "tap 0", "tap 0");
		Assert.True(AY_AdMob.IsBannerShow());
		// Hiding under the interstitial source keeps the banner down through a plain ShowBanner();
		// only a show under that same source lifts it again.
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
	public void TheBannersPlaceOpensTheShopUntilTheBannerLoads()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		host.Run("net off", "tap BtnMainLevel", "tap 0", "tap 0", "back");
		Assert.Contains("[PlayGroundScreen > ShopDialog]", host.Run("tap ADBannerButton"));
		// After the network returns and a level is entered again, the host reports the placeholder
		// button as hidden instead of tapping it.
		host.Run("back", "back", "net on", "tap 0", "back");
		Assert.Contains("ADBannerButton is hidden", host.Run("tap ADBannerButton"));
	}

	[Fact]
	public void FailedInterstitialLoadIsRetriedFiveTimes()
	{
		if (TestGame.Isolate(this)) return;
		Application.internetReachability = NetworkReachability.NotReachable;
		AY_DebugForAY.enabled = true;
		var log = TestGame.CaptureLog();
		var host = TestGame.Start();
		Func<int> fails = () => Regex.Matches(log.ToString(), "HandleInterstitialFailedToLoad").Count;
		host.Run("wait 1");
		// 6 is the first failed load plus five retries, all within one second of waiting.
		Assert.Equal(6, fails());
		// A later request loads again, once.
		ADHelper.ShowADInterstitial("default");
		host.Run("wait 1");
		// One more than before: the new request's failed load is not followed by retries.
		Assert.Equal(7, fails());
		host.Run("net on");
		ADHelper.ShowADInterstitial("default");
		host.Run("wait 1");
		// Once the wait has let the ad load with the network on, this further request shows it.
		ADHelper.ShowADInterstitial("default");
		Assert.Contains("[ads] interstitial shown", log.ToString());
	}

	[Fact]
	public void RewardFollowsTheListenersEvents()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, TestGame.AdServer());
		var listener = GameObject.Find("AY_AppLovinListener");
		// Replays space-separated listener events, turning the word wait into one second of game
		// time. It then waits one more second and returns how many hints were added meanwhile.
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
		// A USERCLOSEDEARLY after the video stops cancels the reward. In the next case a CLICKED
		// after it still earns one hint, and a show hidden at once, with no stop and no wait,
		// earns none.
		Assert.Equal(0, watch("DISPLAYEDREWARDED VIDEOSTOPPED USERCLOSEDEARLY HIDDENREWARDED"));
		Assert.Equal(1, watch("DISPLAYEDREWARDED USERCLOSEDEARLY CLICKED VIDEOSTOPPED HIDDENREWARDED"));
		Assert.Equal(0, watch("DISPLAYEDREWARDED HIDDENREWARDED"));
		// A video longer than half a second counts when it is hidden.
		Assert.Equal(1, watch("DISPLAYEDREWARDED wait VIDEOSTOPPED HIDDENREWARDED"));
		// A fractional amount reads the same under a locale with a decimal comma.
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			// An approved amount written as 1.5 adds exactly one hint under the French culture.
			Assert.Equal(1, watch("DISPLAYEDREWARDED VIDEOSTOPPED REWARDAPPROVEDINFO|1.5|hint HIDDENREWARDED"));
			Assert.Equal(1, watch("DISPLAYEDREWARDED VIDEOSTOPPED HIDDENREWARDED"));
		}
		finally
		{
			// Restored in finally so a failing assertion can't leave fr-FR as the current culture
			// for later code on this thread.
			CultureInfo.CurrentCulture = culture;
		}
	}
}
