/*
 * Connects in-app purchases to the Google Mobile Ads API and registers the device as a Facebook
 * Audience Network test device. The handler accepts a purchase only if its SKU matches a key
 * listed by AY_IAPMgr, finishes completed purchases, and exposes the Android public key stored
 * under appcfg/google_key in AY_Data. AddTestDevice reads a stored hash from Android shared
 * preferences and registers it only when the hash is not empty.
 */
using GoogleMobileAds.Api;
using RalbeVex.Public;
using System.Linq;

namespace RalbeVex.Private 
{
    public class GoogleMobileAdsHandler : IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// The SKU list is captured once at construction, so keys added to AY_IAPMgr later are not
        /// accepted.
        /// </summary>
        private readonly string[] validSkus = AY_IAPMgr.GetAllIapKeys().ToArray();

        private string googlePublicKey = AY_Data.GetString("appcfg", "google_key");

        public GoogleMobileAdsHandler()
        {

        }

        public void ProcessCompletedInAppPurchase(IInAppPurchaseResult result)
        {
            result.FinishPurchase();
        }

        /// <summary>
        /// Exact, case-sensitive comparison; a null sku matches only a null entry.
        /// </summary>
        public bool IsValidPurchase(string sku)
        {
            foreach (string validSku in validSkus)
            {
                if (sku == validSku)
                {
                    return true;
                }
            }

            return false;
        }

        public string AndroidPublicKey
        {
            get { return googlePublicKey; }
        }
    }

    public class AY_FBAudienceNetwork
    {
        public AY_FBAudienceNetwork()
        {

        }
                
        // Use this to add current device as test device for FBAudienceNetwork
        public static void AddTestDevice()
        {
            var hash = GetTestDeviceHash();
            UnityEngine.Debug.Log("AY_FBAudienceNetwork: " + hash);
            if(!string.IsNullOrEmpty(hash))
                AudienceNetwork.AdSettings.AddTestDevice(hash);
        }

        private static string GetTestDeviceHash()
        {            
            // The macOS and Windows editors have no Android activity, so they return an empty hash
            // and no device is registered.
            if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.OSXEditor && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
            {
                UnityEngine.AndroidJavaObject activity = AY_Android.GetCurrentActivity();
                UnityEngine.AndroidJavaObject preferences = activity.Call<UnityEngine.AndroidJavaObject>("getSharedPreferences", "FBAdPrefs", 0);
                // Yields an empty string when FBAdPrefs holds no deviceIdHash entry.
                return preferences.Call<string>("getString", "deviceIdHash", string.Empty);
            }
            else
            {
                return string.Empty;
            }
        }        
    }
}
