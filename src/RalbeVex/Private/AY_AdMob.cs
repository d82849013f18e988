/*
 * Wraps Google Mobile Ads for banner, interstitial and reward-based video ads, with all state held
 * in static fields shared by the public calls and the SDK event handlers. Ad unit ids are read
 * lazily from the "appparams" data. A banner is shown only when every registered control source
 * has asked for it. The game source exists from the start, and the interstitial source is added
 * when an interstitial hides the banner and set true again when it closes. Interstitials are
 * preloaded by Init, shown or re-requested by ShowInterstitial, and reloaded after each close,
 * with a capped retry on load failure.
 */
using RalbeVex.Public;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

namespace RalbeVex.Private{
public class AY_AdMob {
    //admob int ad can not load after 1 min
    //so reload admob int ad will never stop
    private static int interstitialLoadFailedTime;
    /// <summary>
    /// With 5, failures seen at counts 0 to 4 each trigger a retry, giving five automatic retries.
    /// A failure at count 5 stops the chain until a later successful load resets the counter.
    /// </summary>
    private static int interstitialLoadFailMaxTime = 5;

    /// <summary>
    /// Read from the STR_SYS data; a value above 0 makes createAdRequest register this device as a
    /// test device.
    /// </summary>
    public const string KEY_ADMOB_TEST_MODE = "key_admob_test_mode";
    public const string KEY_FBAD_TEST_MODE = "key_fbad_test_mode";
    /// <summary>
    /// Keys of adBannerControlSource: the game and an open interstitial each vote on banner
    /// visibility.
    /// </summary>
    private const string BANNER_CONTROL_SOURCE_GAME = "game";
    private const string BANNER_CONTROL_SOURCE_INTERSTITIAL = "interstitial";
    private const string adProvider = "admob";

    private static string mAdBannerUnitId = null;
    /// <summary>
    /// Cached after the first read. An empty string is not null, so a missing id is cached too, and
    /// later data changes are never seen.
    /// </summary>
    private static string adBannerUnitId{
        get{
            if(mAdBannerUnitId == null){
                mAdBannerUnitId = AY_Data.GetString("appparams", "ad_admob_id", string.Empty);
            }
            return mAdBannerUnitId;
        }
    }

    private static string mAdInterstitialUnitId = null;
    private static string adInterstitialUnitId{
        get{
            if(mAdInterstitialUnitId == null){
                mAdInterstitialUnitId = AY_Data.GetString("appparams", "ad_admob_int_id", string.Empty);
            }
            return mAdInterstitialUnitId;
        }
    }

    private static string mAdRewardBasedVideoUnitId = null;
    private static string adRewardBasedVideoUnitId{
        get{
            if(mAdRewardBasedVideoUnitId == null){
                mAdRewardBasedVideoUnitId = AY_Data.GetString("appparams", "ad_admob_video_id", string.Empty);
            }
            return mAdRewardBasedVideoUnitId;
        }
    }

    private static BannerView bannerView;
    /// <summary>
    /// This class's own idea of whether the banner is up, which can differ from bannerView.isShown
    /// while a load is pending.
    /// </summary>
    private static bool isBannerShow = false;
    private static bool adBannerLoading = false;
    private static float lastBannerRequestTime;
    /// <summary>
    /// A banner load that is still pending 120 seconds after RequestBanner is treated as stale, and
    /// ShowBanner requests a new one.
    /// </summary>
    private static int bannerRequestTimeout = 120; //sec
    private static InterstitialAd interstitial;
    private static bool interstitialLoading = false;
    private static bool isInterstitialShow = false;
    private static float lastInterstitialRequestTime;
    private static int interstitialRequestTimeout = 120; //sec
    /// <summary>
    /// Ad data from the latest ShowInterstitial call, used by the open and click handlers when
    /// recording the impression or click.
    /// </summary>
    private static JSONNode interstitialAdData;
    private static RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Visibility votes per source; the banner may show only when no entry is false.
    /// </summary>
    private static Dictionary<string, bool> adBannerControlSource;

    /// <summary>
    /// Only the game source starts registered, and it starts false, so no banner appears until the
    /// game calls ShowBanner.
    /// </summary>
    static AY_AdMob(){
        if(AY_Data.GetInt(AY_Data.STR_SYS, KEY_FBAD_TEST_MODE, 0) > 0){
            AY_FBAudienceNetwork.AddTestDevice();
        }
        adBannerControlSource = new Dictionary<string, bool>();
        adBannerControlSource[BANNER_CONTROL_SOURCE_GAME] = false;
    }

    /// <summary>
    /// When ads are removed, the interstitial preload is skipped, but the reward video handlers are
    /// still attached. Each call attaches them again to the shared instance.
    /// </summary>
    public static void Init(){
        if(!AY_AdsUtils.IsRemoveAds()){
            RequestInterstitial();
        }

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// The caller's vote is recorded first, so it persists even when this call returns early. For
    /// example, while an interstitial has set its source false, a game call stores true but shows
    /// nothing until the interstitial closes.
    /// </summary>
    public static void ShowBanner(bool isSilence = false, string controlSource = BANNER_CONTROL_SOURCE_GAME){
        adBannerControlSource[controlSource] = true;
        if(!IsAllControlSourceTrue()){
            return;
        }

        if(isBannerShow){
            AY_DebugForAY.Log("ads", "AY_AdMob ShowBanner: Already shown");
            return;
        }

        // While a load is under the timeout, the existing view is shown without setting
        // isBannerShow. HandleBannerLoaded later copies bannerView.isShown into isBannerShow and
        // sends the show event.
        if(adBannerLoading){ //is loading
            //create request over timeout
            if(Time.time - lastBannerRequestTime >= bannerRequestTimeout){
                RequestBanner();
            }
            else{
                AY_DebugForAY.Log("ads", "AY_AdMob ShowBanner: Loading");
                if(bannerView != null){ //set ADButton Position
                    bannerView.Show();
                    AY_AdsUtils.ShowADBannerButton();
                }
            }
        }
        else{
            // The view exists and is not loading, so it counts as loaded. It is shown immediately,
            // and listeners get the height in canvas units unless isSilence is set.
            if(bannerView != null){
                AY_GTA.TrackeventAdView("banner", adProvider);
                bannerView.Show();
                isBannerShow = true;
                AY_AdsUtils.ShowADBannerBG();
                if(!isSilence){
                    AY_EventDispatcher.Instance.Dispatch("adbanner_show", (int)GetSmartAdBannerHeightPx());
                }
            }
            else{
                // No view yet. The request starts loading, and HandleBannerLoaded later reports
                // visibility.
                RequestBanner();
            }
        }
    }

    /// <summary>
    /// The vote is cleared even when no view exists, which blocks later ShowBanner calls from other
    /// sources.
    /// </summary>
    public static void HideBanner(bool isSilence = false, string controlSource = BANNER_CONTROL_SOURCE_GAME){
        adBannerControlSource[controlSource] = false;
        if(bannerView != null){
            bannerView.Hide();
            isBannerShow = false;
            AY_AdsUtils.HideADBannerBG();
            AY_AdsUtils.HideADBannerButton();
            if(!isSilence){
                AY_EventDispatcher.Instance.Dispatch("adbanner_hide");
            }
        }
    }

    public static bool IsBannerAlreadyShow(){
        return isBannerShow;
    }

    /// <summary>
    /// Asks the SDK view directly rather than the cached isBannerShow flag.
    /// </summary>
    public static bool IsBannerShow(){ //check to set EditorCamera
        return bannerView == null ? false : bannerView.isShown;
    }

    public static bool IsBannerLoading(){
        return adBannerLoading;
    }

    /// <summary>
    /// adData is stored before the load check. If nothing is loaded, this call only starts a
    /// request and no ad appears.
    /// </summary>
    public static void ShowInterstitial(JSONNode adData){
        interstitialAdData = adData;
        if(interstitial != null && interstitial.IsLoaded()){
            // Hidden silently under the interstitial source, so the banner stays blocked until
            // HandleInterstitialClosed sets that source true again.
            HideBanner(true, BANNER_CONTROL_SOURCE_INTERSTITIAL);
            interstitial.Show();
            AY_EventDispatcher.Instance.Dispatch("adinterstitial_show");
        }
        else{
            RequestInterstitial();
        }
    }

    public static bool IsInterstitialShow(){
        return isInterstitialShow;
    }

    /// <summary>
    /// Converts the platform's pixel height to canvas units as px * canvasHeight / screenHeight.
    /// For example, 150 px with a 1920 canvas and a 2880 screen gives 100. A negative height gives
    /// 0, and without a canvas root the raw pixel value is returned.
    /// </summary>
    public static float GetSmartAdBannerHeightPx(){
        float bannerHeight = AY_Android.GetSmartBannerHeightPixel();
        if(bannerHeight < 0){
            return 0;
        }

        if(AY_Utils.GetCanvasRoot() != null){
            var screenHeight = UnityEngine.Screen.height;
            bannerHeight = bannerHeight * AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().sizeDelta.y / screenHeight;
        }
        return bannerHeight;
    }

    private static bool IsAllControlSourceTrue(){
        // Also true for an empty dictionary, but the static constructor always adds the game
        // entry.
        return !adBannerControlSource.Values.Contains(false);
    }

#region banner
    //Returns an ad request.
    private static AdRequest createAdRequest(){
        AdRequest request;
        // The device id from AY_Android replaces the initial value before it is used.
        if(AY_Data.GetInt(AY_Data.STR_SYS, KEY_ADMOB_TEST_MODE, 0) > 0){
            string deviceId = "SIMULATOR";
            deviceId = AY_Android.GetAdmobDeviceId();
            Debug.Log("admobDeviceId: " + deviceId);
            request = new AdRequest.Builder().AddTestDevice(deviceId).Build();
        }
        else{
            request = new AdRequest.Builder().Build();
        }
        return request;
    }

    //Load banner status
    private static void RequestBanner(){
        // The loading flag and timestamp are set before the view is built, so ShowBanner's timeout
        // is measured from this request.
        adBannerLoading = true;
        lastBannerRequestTime = Time.time;

        // Any previous view is destroyed before a new one is made, so only one BannerView and one
        // set of handlers stay live.
        if(bannerView != null){
            bannerView.Destroy();
            bannerView = null;
        }
        //https://developers.google.com/admob/unity/smart-banners
        bannerView = new BannerView(adBannerUnitId, AdSize.SmartBanner, AdPosition.Bottom); //Initialize a BannerView at the bottom of the screen
		    bannerView.OnAdLoaded += HandleBannerLoaded; //Called when an ad request has successfully loaded
		    bannerView.OnAdFailedToLoad += HandleBannerFailedToLoad; //Called when an ad request failed to load
		    bannerView.OnAdOpening += HandleBannerOpened; //Called when an ad is opened
		    bannerView.OnAdClosed += HandleBannerClosed; //Called when the user returned from the app after an ad click
		    bannerView.OnAdLeavingApplication += HandleBannerLeftApplication; //Called when an ad click leaves the app

        bannerView.LoadAd(createAdRequest());

        // The banner button is shown while loading. HandleBannerLoaded hides it once the banner is
        // visible.
        AY_AdsUtils.ShowADBannerButton();
    }

    private static void HandleBannerLoaded(object sender, System.EventArgs args){
        // Only the first load after a request updates state. Later loads on the same view arrive
        // with adBannerLoading false and are only logged.
        if(adBannerLoading == true){
            adBannerLoading = false;
            isBannerShow = bannerView.isShown;
            if(bannerView.isShown){
                AY_GTA.TrackeventAdView("banner", adProvider);
                AY_AdsUtils.ShowADBannerBG();
                AY_AdsUtils.HideADBannerButton();
                AY_EventDispatcher.Instance.Dispatch("adbanner_show", (int)GetSmartAdBannerHeightPx());
            }
        }
        AY_DebugForAY.Log("ads", "AY_AdMob HandleAdLoaded event received.");
    }

    private static void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args){
        AY_DebugForAY.Log("ads", "AY_AdMob HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    private static void HandleBannerOpened(object sender, System.EventArgs args){
        AY_DebugForAY.Log("ads", "AY_AdMob HandleAdOpened event received");
    }

    private static void HandleBannerClosed(object sender, System.EventArgs args){
        AY_DebugForAY.Log("ads", "AY_AdMob HandleAdClosed event received");
    }

    private static void HandleBannerLeftApplication(object sender, System.EventArgs args){
        AY_GTA.TrackeventAdClick("banner", adProvider);
        AY_DebugForAY.Log("ads", "AY_AdMob HandleAdLeftApplication event received");
    }
#endregion //banner

#region interstitial
    //Load interstitial status
    private static void RequestInterstitial(){
        // Duplicate requests are refused while one is pending, unless the pending one is at least
        // 120 seconds old.
        if(interstitialLoading && (Time.time - lastInterstitialRequestTime) < interstitialRequestTimeout){
            AY_DebugForAY.LogWarning("ads", "AY_AdMob RequestInterstitial load busying!");
            return;
        }

        interstitialLoading = true;
        lastInterstitialRequestTime = Time.time;

        // Clean up interstitial ad before creating a new one
        if(interstitial != null){
            interstitial.Destroy();
            interstitial = null;
        }

        // Create an interstitial
        interstitial = new InterstitialAd(adInterstitialUnitId);

        // Register for ad events
        interstitial.OnAdLoaded += HandleInterstitialLoaded;  //Called when an ad request has successfully loaded.
		    interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;  //Called when an ad request failed to load.
		    interstitial.OnAdOpening += HandleInterstitialOpened; //Called when the ad shown on the screen
		    interstitial.OnAdClosed += HandleInterstitialClosed;  //Click fullscreen ad closed
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;  //Click and jump to the APPSTORE

        GoogleMobileAdsHandler googleMobileAdsHandler = new GoogleMobileAdsHandler();
        interstitial.SetInAppPurchaseProcessor(googleMobileAdsHandler);

        // Load an interstitial ad
        interstitial.LoadAd(createAdRequest());
    }

    private static void HandleInterstitialLoaded(object sender, System.EventArgs args){
        interstitialLoading = false;
        interstitialLoadFailedTime = 0;
        AY_DebugForAY.Log("ads", "AY_AdMob HandleInterstitialLoaded event received.");
    }

    private static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args){
        interstitialLoading = false;
        AY_DebugForAY.Log("ads", "AY_AdMob HandleInterstitialFailedToLoad event received with message: " + args.Message);

        // The retry is issued before the counter rises, so the count reflects retries already
        // started.
        if(interstitialLoadFailedTime < interstitialLoadFailMaxTime){
            RequestInterstitial();
            interstitialLoadFailedTime += 1;
        }
    }

    private static void HandleInterstitialOpened(object sender, System.EventArgs args){
        isInterstitialShow = true;
        // The game is paused while the interstitial covers the screen. HandleInterstitialClosed
        // resumes it.
        AY_AdsUtils.PauseGame();
        AY_AdsUtils.RecordScreenAdShowed(interstitialAdData, adProvider);
        AY_DebugForAY.Log("ads", "AY_AdMob HandleInterstitialOpened event received");
    }

    private static void HandleInterstitialClosed(object sender, System.EventArgs args){
        isInterstitialShow = false;
        AY_AdsUtils.ResumeGame();
        AY_EventDispatcher.Instance.Dispatch("adinterstitial_hide");
        AY_DebugForAY.Log("ads", "AY_AdMob HandleInterstitialClosed event received");
        // Sets the interstitial vote back to true. The banner reappears only if the game source is
        // also true.
        ShowBanner(true, BANNER_CONTROL_SOURCE_INTERSTITIAL);
        // Preloads the next interstitial so a later ShowInterstitial can show it at once.
        RequestInterstitial();
    }

    private static void HandleInterstitialLeftApplication(object sender, System.EventArgs args){
        AY_AdsUtils.RecordScreenAdClicked(interstitialAdData, adProvider);
        AY_DebugForAY.Log("ads", "AY_AdMob HandleInterstitialLeftApplication event received");
    }
#endregion //interstitial

#region rewardVideo
    /// <summary>
    /// Relies on rewardBasedVideo, which is assigned only in Init, so Init must run first.
    /// </summary>
    private static void RequestRewardBasedVideo(){
        rewardBasedVideo.LoadAd(createAdRequest(), adRewardBasedVideoUnitId);
    }

    private static void ShowRewardBasedVideo(){
        if(rewardBasedVideo.IsLoaded()){
            rewardBasedVideo.Show();
        }
        else{
            AY_DebugForAY.Log("ads", "Reward based video ad is not ready yet.");
        }
    }

    public static void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args){
        AY_DebugForAY.Log("ads", "HandleRewardBasedVideoLoaded event received.");
    }

    public static void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args){
        AY_DebugForAY.Log("ads", "HandleRewardBasedVideoFailedToLoad event received with message: "+args.Message);
    }

    public static void HandleRewardBasedVideoOpened(object sender, System.EventArgs args){
        AY_DebugForAY.Log("ads", "HandleRewardBasedVideoOpened event received");
    }

    public static void HandleRewardBasedVideoStarted(object sender, System.EventArgs args){
        AY_DebugForAY.Log("ads", "HandleRewardBasedVideoStarted event received");
    }

    public static void HandleRewardBasedVideoClosed(object sender, System.EventArgs args){
        AY_DebugForAY.Log("ads", "HandleRewardBasedVideoClosed event received");
    }

    /// <summary>
    /// The reward type and amount are logged and nothing else is done with them.
    /// </summary>
    public static void HandleRewardBasedVideoRewarded(object sender, Reward args){
        string type = args.Type;
        double amount = args.Amount;
        AY_DebugForAY.Log("ads", "HandleRewardBasedVideoRewarded event received for "+amount.ToString()+" "+type);
    }

    public static void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args){
        AY_DebugForAY.Log("ads", "HandleRewardBasedVideoLeftApplication event received");
    }
#endregion //rewardVideo
}
}
