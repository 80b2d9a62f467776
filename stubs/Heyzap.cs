// Stand-in for the Heyzap ad SDK: no ad network. Each call prints a line; showing an ad plays its events to the display listener.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static bool started;

        /// <summary>
        /// This stub ignores options; the real SDK reads them as start flags.
        /// </summary>
        public static void Start(string publisherId, int options)
        {
            started = true;
            Debug.Log("Heyzap started for " + publisherId);
        }

        /// <summary>
        /// This only logs; the real SDK passes consent to its ad networks.
        /// </summary>
        public static void SetGdprConsent(bool consent)
        {
            Debug.Log("Heyzap GDPR consent: " + consent);
        }
    }

    // An interstitial is available once the SDK has started.
    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static bool IsAvailable()
        {
            return HeyzapAds.started;
        }

        public static void Show()
        {
            Debug.Log("Interstitial ad shown");
            listener?.Invoke("show", null);
            listener?.Invoke("hide", null);
        }
    }

    // A rewarded ad is available once fetched; showing it uses it up.
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        static bool fetched;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            fetched = true;
            Debug.Log("Rewarded ad fetched");
        }

        public static bool IsAvailable()
        {
            return fetched;
        }

        public static void Show()
        {
            fetched = false;
            Debug.Log("Rewarded ad shown");
            foreach (string adState in new[] { "show", "incentivized_result_complete", "hide" })
            {
                listener?.Invoke(adState, null);
            }
        }
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            Debug.Log("Banner ad shown at the " + options.Position);
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }
}
