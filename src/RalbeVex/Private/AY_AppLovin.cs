/*
 * Wraps the AppLovin SDK as a reward-ad provider. Init reads the SDK key from app params, creates
 * a listener object whose name it registers with the SDK, and preloads an interstitial unless ads
 * are removed. The SDK reports each event as a string to the listener. Rewarded-ad events are
 * gathered from a display event until the hide event, then turned into a result code and an
 * optional reward for OnRewardAdComplete on the shared instance. Showing an interstitial pauses
 * the game, and its hide event resumes the game and preloads the next one.
 */
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;

#pragma warning disable 0168
#pragma warning restore 0168

namespace RalbeVex.Private {
    public class AY_AppLovin : AY_BaseRewardAds {

        /// <summary>
        /// Created on the first GetInstance call and then reused.
        /// </summary>
        public static AY_BaseRewardAds instance;

        /// <summary>
        /// Receives SDK events for both rewarded ads and interstitials, and keeps one live copy
        /// across scene loads.
        /// </summary>
        class AY_AppLovinListener : MonoBehaviour
        {
            /// <summary>
            /// Awake renames the game object to this value, and Init registers that name with the
            /// SDK.
            /// </summary>
            public const string unityReceiver = "AY_AppLovinListener";

            const string EVENT_DISPLAYED_REWARDED = "DISPLAYEDREWARDED";
            const string EVENT_USER_CLOSED_EARLY = "USERCLOSEDEARLY";
            const string EVENT_REWARD_APPROVED_INFO = "REWARDAPPROVEDINFO";
            const string EVENT_CLICKED = "CLICKED";
            const string EVENT_VIDEO_STOPPED = "VIDEOSTOPPED";
            const string EVENT_HIDDEN_REWARDED = "HIDDENREWARDED";

            const string EVENT_DISPLAYED_INTER = "DISPLAYEDINTER";
            const string EVENT_HIDDEN_INTER = "HIDDENINTER";

            static AY_AppLovinListener instance;

            int lastEventTime = 0;

            /// <summary>
            /// True while OnAppLovinEventCompleteE is collecting events for one rewarded ad.
            /// </summary>
            bool waitingForEvent = false;
            List<string> eventList = new List<string>();

            void AddAppLovinEventAndroid(string adsEvent)
            {
                // Inside a window every event is kept, interstitial ones included. Outside a
                // window, only a rewarded display event opens a new window, and all other events
                // are dropped.
                if (waitingForEvent)
                {
                    eventList.Add(adsEvent);
                }
                else if (adsEvent.Contains(EVENT_DISPLAYED_REWARDED))
                {
                    eventList.Clear();
                    eventList.Add(adsEvent);
                    StartCoroutine(OnAppLovinEventCompleteE());
                }
            }

            IEnumerator OnAppLovinEventCompleteE()
            {
                waitingForEvent = true;
                // Events are collected until the ad is hidden and for half a second after it.
                // Later events are dropped until the next display event starts a new window.
                while (!eventList.Contains(EVENT_HIDDEN_REWARDED)) yield return null;
                yield return new WaitForSeconds(0.5f);

                // List.Contains matches whole strings, so these events must arrive exactly as the
                // constants. The result is 0 when the video stopped, the ad was hidden, and the
                // user either did not close early or clicked. For example, VIDEOSTOPPED,
                // USERCLOSEDEARLY and HIDDENREWARDED without CLICKED give 1.
                int ret = 1;
                if (eventList.Contains(EVENT_VIDEO_STOPPED) && eventList.Contains(EVENT_HIDDEN_REWARDED))
                {
                    if (!eventList.Contains(EVENT_USER_CLOSED_EARLY) || eventList.Contains(EVENT_CLICKED))
                    {
                        ret = 0;
                    }
                }

                GetInstance().OnRewardAdComplete(ret, GetRewardFromEventList());

                // Cleared only after the callback, so events that arrive during it still join this
                // window.
                waitingForEvent = false;
            }

            AdsReward GetRewardFromEventList()
            {
                AdsReward ret = null;
                foreach (string item in eventList)
                {
                    if (item.Contains(EVENT_REWARD_APPROVED_INFO))
                    {
                        // "REWARDAPPROVEDINFO|10|coins" gives Amount 10 and Type "coins". Only the
                        // first usable entry counts, and null means none was found. The amount is
                        // read with a dot for decimals whatever the device's locale; double.Parse
                        // throws on a malformed amount.
                        char sep = '|';
                        string[] strArr = item.Split(sep);
                        if (strArr.Length >= 3)
                        {
                            double amount = double.Parse(strArr[1], System.Globalization.CultureInfo.InvariantCulture);
                            string type = strArr[2];
                            ret = new AdsReward();
                            ret.Amount = amount;
                            ret.Type = type;
                            break;
                        }
                    }
                }
                return ret;
            }

            void Awake()
            {
                // Destroy(this) removes only the extra component and leaves its game object in
                // place.
                if (instance != null)
                {
                    Destroy(this);
                    return;
                }

                instance = this;
                this.gameObject.name = unityReceiver;
                DontDestroyOnLoad(this.gameObject);
            }

            /// <summary>
            /// It has no C# caller here and is reached by name on the receiver object registered in
            /// Init.
            /// </summary>
            void onAppLovinEventReceived(string adsEvent)
            {
                Debug.LogFormat("onAppLovinEventReceived: {0}", adsEvent);
                this.AddAppLovinEventAndroid(adsEvent);
                if (adsEvent.Contains(EVENT_HIDDEN_INTER))
                {
                    // Once the ad is hidden, this undoes the PauseGame done in ShowInterstitial and
                    // queues the next ad.
                    AY_AdsUtils.ResumeGame();
                    AppLovin.PreloadInterstitial();
                }
            }
        }
        AY_AppLovinListener listener;

        public override string adProvider
        {
            get
            {
                return "applovin";
            }
        }

        public static AY_BaseRewardAds GetInstance()
        {
            if (instance == null)
            {
                instance = new AY_AppLovin();
            }
            return instance;
        }

        internal System.Action<int> rewardShowCallback;

        /// <summary>
        /// With nothing preloaded, this only starts a load: no ad is shown now, and nothing retries
        /// the show.
        /// </summary>
        public static void ShowInterstitial(JSONNode adData)
        {
            if (AppLovin.HasPreloadedInterstitial())
            {
                AppLovin.ShowInterstitial();
                AY_AdsUtils.RecordScreenAdShowed(adData, GetInstance().adProvider);
                AY_AdsUtils.PauseGame();
            }
            else
            {
                AppLovin.PreloadInterstitial();
            }
        }

        public override void Init()
        {
            string appkey = AY_Data.GetString("appparams", "ad_applovin_id", string.Empty);
            // An empty key leaves the provider without a listener or SDK setup.
            if (!string.IsNullOrEmpty(appkey))
            {
                // A repeat Init reuses the listener, but it registers the listener and initializes
                // the SDK again.
                if (listener == null)
                {
                    listener = new GameObject("AY_AppLovinListener", new System.Type[] { typeof(AY_AppLovinListener) }).GetComponent<AY_AppLovinListener>();
                }

                AppLovin.SetUnityAdListener(listener.name);
                AppLovin.SetSdkKey(appkey);
                AppLovin.InitializeSdk();

                // Only interstitials are skipped when ads are removed; rewarded ads still load
                // through LoadRewardAds.
                if (!AY_AdsUtils.IsRemoveAds())
                {
                    AppLovin.PreloadInterstitial();
                }
            }
        }
        public override void LoadRewardAds()
        {
            AppLovin.LoadRewardedInterstitial();
        }

        public override bool IsRewardAdLoaded()
        {
            return AppLovin.IsIncentInterstitialReady();
        }

        /// <summary>
        /// Returns straight away, and the outcome arrives later through the listener's event
        /// window.
        /// </summary>
        public override void ShowRewardAd()
        {
            AppLovin.ShowRewardedInterstitial();
        }
    }
}
