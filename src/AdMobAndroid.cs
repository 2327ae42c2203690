/*
 * Wraps the Google Mobile Ads SDK as an AdsProvider with a top banner, an entry interstitial and a
 * game-over interstitial. Both interstitials are created once in the constructor, and the banner
 * is created on its first show. Visibility flags are set on show and cleared on close. The
 * game-over ad's AdClosed event drives reloading: a load asked for while that ad is on screen is
 * put off through shouldLoadAd until AdClosing runs.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobAndroid : AdsProvider
{
    private BannerView bannerView;
    private InterstitialAd entryAd;
    private InterstitialAd gameOverAd;

    private bool isEntryAdVisible;
    private bool isGameOverAdVisible;

    private bool shouldLoadAd = true;

    public AdMobAndroid()
    {
        entryAd = new InterstitialAd("YOUR_ENTRY_AD_UNIT_ID");
        gameOverAd = new InterstitialAd("YOUR_GAME_OVER_AD_UNIT_ID");

        // Only the game-over ad reports closing. The entry ad's flag is cleared only by
        // CancelEntryAd or CloseVisibleAds.
        gameOverAd.AdClosed += new EventHandler<EventArgs>(AdClosing);
    }

    private bool IsInternetReachable()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
    }

    public void ShowBanner()
    {
        // The first call creates the banner view and requests its content. Later calls only
        // re-show the existing view.
        if (bannerView == null)
        {
            bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Top);
            AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
            bannerView.LoadAd(request);
        }
        else
        {
            bannerView.Show();
        }
    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    public void LoadEntryAd()
    {
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        entryAd.LoadAd(request);
    }

    public void CancelEntryAd()
    {
        entryAd.Destroy();
        isEntryAdVisible = false;
    }

    public void ShowEntryAd()
    {
        entryAd.Show();
        isEntryAdVisible = true;
    }

    public void LoadInterstitialAd()
    {
        // Trace: ShowInterstitialAd sets the flag, and the caller's next LoadInterstitialAd lands
        // here and only marks shouldLoadAd. AdClosing then clears the flag and, seeing
        // shouldLoadAd, calls back in to do the real load.
        if (isGameOverAdVisible)
        {
            // should not load an ad for the next game over
            // before the current game over ad is not closed
            shouldLoadAd = true;
            return;
        }

        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        gameOverAd.LoadAd(request);
        shouldLoadAd = false;
    }

    public void ShowInterstitialAd()
    {
        gameOverAd.Show();
        isGameOverAdVisible = true;
    }

    public void ShowAlternativeInterstitialAd()
    {
        // do nothing
    }

    public bool IsEntryAdLoaded()
    {
        return entryAd.IsLoaded();
    }

    public bool IsInterstitialAdLoaded()
    {
        return gameOverAd.IsLoaded();
    }

    public bool IsAdVisible()
    {
        return isEntryAdVisible || isGameOverAdVisible;
    }

    public void AdClosing(object sender, System.EventArgs args)
    {
        isGameOverAdVisible = false;

        if (shouldLoadAd)
        {
            LoadInterstitialAd();
        }
    }

    public void CloseVisibleAds()
    {
        if (isEntryAdVisible)
        {
            entryAd.Destroy();
        }
        else if (isGameOverAdVisible)
        {
            // The handler is removed before the destroy and attached again to the new instance, so
            // it stays on the one live game-over ad.
            gameOverAd.AdClosed -= AdClosing;
            gameOverAd.Destroy();
            gameOverAd = new InterstitialAd("YOUR_GAME_OVER_AD_UNIT_ID");
            gameOverAd.AdClosed += new EventHandler<EventArgs>(AdClosing);
        }

        isEntryAdVisible = false;
        isGameOverAdVisible = false;
    }
}
