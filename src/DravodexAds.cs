/*
 * A house-ad provider that shows a dialog through DialogsController in place of network ads, for
 * both the entry and the interstitial slots. Nothing is loaded. An ad counts as ready when
 * HouseAdsController has house ads and a full day has passed since the last one was shown. That
 * time is kept in PlayerPrefs as a DateTime binary string.
 */
using System;
using UnityEngine;

public class DravodexAds : MonoBehaviour, AdsProvider
{
    private const string LAST_AD_SHOW_TIME = "LADST";

    public AnalyticsController ac;
    public HouseAdsController hac;
    public DialogsController dialogsController;

    private DateTime lastAdShowTime;

    public DravodexAds()
    {
    }

    public void Awake()
    {
        string tempStr = PlayerPrefs.GetString(LAST_AD_SHOW_TIME);

        // With no stored time, "0" gives DateTime.FromBinary(0), the earliest DateTime, so the
        // first readiness check passes.
        if (string.Empty == tempStr)
        {
            tempStr = "0";
        }

        lastAdShowTime = DateTime.FromBinary(Convert.ToInt64(tempStr));
    }

    private void SaveLastAdShowTime()
    {
        lastAdShowTime = DateTime.UtcNow;
        // There is no PlayerPrefs.Save call here, so the value is persisted with the next save of
        // PlayerPrefs.
        PlayerPrefs.SetString(LAST_AD_SHOW_TIME, lastAdShowTime.ToBinary().ToString());
    }

    private bool IsInternetReachable()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
    }

    public void ShowBanner()
    {
        // NO BANNER NOW
    }

    public void HideBanner()
    {
        // NO BANNER NOW
    }

    public void LoadEntryAd()
    {
        // LOADED AUTOMATICALLY
    }

    public void CancelEntryAd()
    {
        // works only with entryAd; do nothing for dravodexAds
    }

    public void ShowEntryAd()
    {
        ac.LogEvent("HouseAd", "ShowEntryAd", hac.HouseAd.BundleId);
        ShowAd();
    }

    public void LoadInterstitialAd()
    {
        // LOADED AUTOMATICALLY
    }

    public void ShowInterstitialAd()
    {
        ac.LogEvent("HouseAd", "ShowIntAd", hac.HouseAd.BundleId);
        ShowAd();
    }

    private void ShowAd()
    {
        dialogsController.ShowHouseAdsInterstitialDialog();
        SaveLastAdShowTime();
    }

    public void ShowAlternativeInterstitialAd()
    {
        // do nothing
    }

    public bool IsEntryAdLoaded()
    {
        return CanShowAd();
    }

    private bool CanShowAd()
    {
        if (hac.HasHouseAds)
        {
            DateTime currTime = DateTime.UtcNow;
            // Days counts whole days: 23 hours 59 minutes since the last show gives 0 and blocks
            // the ad, while 24 hours gives 1.
            if (currTime.Subtract(lastAdShowTime).Days > 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsInterstitialAdLoaded()
    {
        return CanShowAd();
    }

    public bool IsAdVisible()
    {
        return dialogsController.IsHouseAdsInterstitialDialogVisible();
    }

    public void CloseVisibleAds()
    {
    }
}
