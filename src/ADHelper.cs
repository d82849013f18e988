/*
 * Sets up the ad services and shows interstitials: Init starts AdMob, installs AppLovin as the
 * reward-video source and loads its first reward ads, and ShowADInterstitial hands AdMob a
 * placement name as JSON.
 */
using RalbeVex.Private;
using RalbeVex.Public;
using SimpleJSON;

public class ADHelper
{
    public static void Init()
    {
        AY_AdMob.Init();
        // AppLovin gives the reward videos; it starts only with appparams' "ad_applovin_id".
        AY_AdsUtils.rewardAds = AY_AppLovin.GetInstance();
        AY_AdsUtils.rewardAds.Init();
        AY_AdsUtils.rewardAds.LoadRewardAds();
    }

    public static void ShowADInterstitial(string placement)
    {
        // Players who bought ad removal get no interstitial.
        if (AY_AdsUtils.IsRemoveAds())
            return;
        JSONNode adData = new JSONClass();
        adData["placement"] = placement;
        AY_AdMob.ShowInterstitial(adData);
    }
}
