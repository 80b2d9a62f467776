/*
 * Wraps the Heyzap SDK for banner, interstitial and rewarded ads, and stores GDPR consent in
 * PlayerPrefs. Start initialises the SDK and registers the display listeners. It also prefetches a
 * rewarded ad, shows a bottom banner, closes the interstitial gate for 45 seconds and opens the
 * consent panel if consent has not been asked yet. The timeCheck flag, reopened by a delayed
 * Invoke, throttles interstitials requested through showAd; each shown interstitial and each
 * completed rewarded ad restarts that delay. A reward callback stored in adSuccess runs once when
 * a rewarded ad reports completion.
 */
using UnityEngine;
using Heyzap;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    int startGameDelayTime = 45;
    int ad2adDelayTime = 45;
    /// <summary>
    /// Interstitial gate: false while the delay timer is pending, true once timeCheckActivate has
    /// run.
    /// </summary>
    bool timeCheck = false;

    /// <summary>
    /// One-shot reward callback, cleared after it runs so a later completion does not run it again.
    /// </summary>
    System.Action adSuccess;
    public GameObject gdprPanel;

    // 0: not asked yet, 1: accepted, -1: declined
    int HAS_ACCEPTED_GDPR
    {
        get { return PlayerPrefs.GetInt("HAS_ACCEPTED_GDPR", 0); }
        set { PlayerPrefs.SetInt("HAS_ACCEPTED_GDPR", value); }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

        HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag)
        {
            // Only the completion state triggers the reward; every other state reported to this
            // listener is ignored.
            if (adState.Equals("incentivized_result_complete"))
            {
                onIncentivizedAdSuccess();
            }
        };

        HZInterstitialAd.AdDisplayListener interstitialListener = (adState, adTag) =>
        {
        };

        HZInterstitialAd.SetDisplayListener(interstitialListener);
        HZIncentivizedAd.SetDisplayListener(incentivizedListener);

        fetchIncentivizedAd();
        HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = HZBannerShowOptions.POSITION_BOTTOM });

        reklamAralariAyarlamasi(startGameDelayTime);

        if (HAS_ACCEPTED_GDPR == 0)
        {
            gdprPanel.SetActive(true);
        }
    }

    public void gdprAcceptClicked()
    {
        HAS_ACCEPTED_GDPR = 1;
        HeyzapAds.SetGdprConsent(true);
        gdprPanel.SetActive(false);
    }

    public void gdprDeclineClicked()
    {
        HAS_ACCEPTED_GDPR = -1;
        HeyzapAds.SetGdprConsent(false);
        gdprPanel.SetActive(false);
    }

    public void reklamAralariAyarlamasi(int delayTime)
    {
        timeCheck = false;
        // Cancelling first keeps only one pending activation, so each call restarts the countdown:
        // an ad shown at 50 s closes the gate until 95 s.
        CancelInvoke("timeCheckActivate");
        Invoke("timeCheckActivate", delayTime);
    }

    void timeCheckActivate()
    {
        timeCheck = true;
    }

    public void showAd()
    {
        if (timeCheck)
            if (isInterstitialAdAvailable())
            {
                HZInterstitialAd.Show();
                reklamAralariAyarlamasi(ad2adDelayTime);
            }
    }

    public void showAdForSure()
    {
        // Bypasses the timeCheck gate, though a shown ad still restarts the delay.
        if (isInterstitialAdAvailable())
        {
            HZInterstitialAd.Show();
            reklamAralariAyarlamasi(ad2adDelayTime);
        }
    }

    public bool canShowAd()
    {
        return timeCheck && isInterstitialAdAvailable();
    }

    public void showIncentivizedAd()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
    }

    public void fetchIncentivizedAd()
    {
        if (!HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Fetch();
        }
    }

    public bool isIncentivizedAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public bool isInterstitialAdAvailable()
    {
        return HZInterstitialAd.IsAvailable();
    }

    public void onIncentivizedAdSuccess()
    {
        reklamAralariAyarlamasi(ad2adDelayTime);

        if (adSuccess != null)
        {
            adSuccess();
            adSuccess = null;
        }
        // Requests the next rewarded ad right away so one can be ready for the following request.
        HZIncentivizedAd.Fetch();
    }

    public void ShowIncentivizedAdForDoublePrize()
    {
        adSuccess = delegate
        {
        };

        showIncentivizedAd();
    }
}
