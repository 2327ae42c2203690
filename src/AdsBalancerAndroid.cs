/*
 * Splits each ad type between the AdMob provider and the DravodexAds house-ad component by
 * weighted random draws, and forwards every AdsProvider call to the provider currently chosen for
 * that type. Weights start at built-in defaults, are stored in PlayerPrefs on first run, are read
 * back afterwards, and can be replaced from remote JSON through SetProb. Each weight pair is
 * scaled to sum to one when loaded or set. A new provider is drawn for entry ads when the current
 * one has none loaded, and for interstitials after each show and whenever none is loaded.
 */
using UnityEngine;
using SimpleJSON;

public class AdsBalancerAndroid : AdsProvider
{
    /// <summary>
    /// These are PlayerPrefs keys. NOT_FIRST_TIME reads as 0 until SaveProb first writes it.
    /// </summary>
    private const string NOT_FIRST_TIME = "notFirstTime";
    private const string ADMOB_ENTRY_PROB = "admobEntryProb";
    private const string ADMOB_INTERSTITIAL_PROB = "admobInterstitialProb";
    private const string ADMOB_BANNER_PROB = "admobBannerProb";
    private const string DRAVODEX_ENTRY_PROB = "dravodexEntryProb";
    private const string DRAVODEX_INTERSTITIAL_PROB = "dravodexInterstitialProb";

    private AdsProvider admob;
    private AdsProvider dravodex;

    private AdsProvider currEntryAdProvider;
    private AdsProvider currInterstitialAdProvider;
    private AdsProvider currentBannerAdProvider;

    private float admobEntryProb = 1f;
    private float admobIntProb = 1f;
    private float admobBannerProb = 1f;

    private float dravodexEntryProb = 0.0f;
    private float dravodexIntProb = 0.01f;

    public AdsBalancerAndroid(GameObject gameObject)
    {
        admob = new AdMobAndroid();
        // Requires an object tagged DRAVODEX_ADS carrying DravodexAds in the scene when this is
        // constructed, or construction throws.
        dravodex = GameObject.FindGameObjectWithTag("DRAVODEX_ADS").GetComponent<DravodexAds>();

        // All three slots start on AdMob, so forwarded calls have a target before any draw.
        currEntryAdProvider = admob;
        currInterstitialAdProvider = admob;
        currentBannerAdProvider = admob;

        LoadProb();
        ChooseEntryAdProvider();
        ChooseBannerAdProvider();
    }

    /// <summary>
    /// Explicit interface members are reachable only through an AdsProvider reference, which is how
    /// AdsController holds this object.
    /// </summary>
    void AdsProvider.ShowBanner()
    {
        currentBannerAdProvider.ShowBanner();
    }

    void AdsProvider.HideBanner()
    {
        currentBannerAdProvider.HideBanner();
    }

    void AdsProvider.LoadEntryAd()
    {
        // A new draw happens only when the current provider has nothing ready, so an entry ad that
        // is already loaded is not abandoned.
        if (!currEntryAdProvider.IsEntryAdLoaded())
        {
            ChooseEntryAdProvider();
        }

        currEntryAdProvider.LoadEntryAd();
    }

    void AdsProvider.CancelEntryAd()
    {
        currEntryAdProvider.CancelEntryAd();
    }

    void AdsProvider.ShowEntryAd()
    {
        currEntryAdProvider.ShowEntryAd();
    }

    void AdsProvider.LoadInterstitialAd()
    {
        if (!currInterstitialAdProvider.IsInterstitialAdLoaded())
        {
            ChooseInterstitialAdProvider();
        }

        currInterstitialAdProvider.LoadInterstitialAd();
    }

    void AdsProvider.ShowInterstitialAd()
    {
        currInterstitialAdProvider.ShowInterstitialAd();
        // Draws the provider for the next interstitial right after this one is shown.
        ChooseInterstitialAdProvider();
    }

    bool AdsProvider.IsAdVisible()
    {
        return false;
    }

    bool AdsProvider.IsEntryAdLoaded()
    {
        return currEntryAdProvider.IsEntryAdLoaded();
    }

    bool AdsProvider.IsInterstitialAdLoaded()
    {
        return currInterstitialAdProvider.IsInterstitialAdLoaded();
    }

    void AdsProvider.CloseVisibleAds()
    {
    }

    private void LoadProb()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so on the first run the default weights
        // are saved as they are, not normalised, instead of reading back zeros.
        if (PlayerPrefs.GetInt(NOT_FIRST_TIME) == 0)
        {
            SaveProb();
        }
        else
        {
            admobEntryProb = PlayerPrefs.GetFloat(ADMOB_ENTRY_PROB);
            admobIntProb = PlayerPrefs.GetFloat(ADMOB_INTERSTITIAL_PROB);
            admobBannerProb = PlayerPrefs.GetFloat(ADMOB_BANNER_PROB);
            dravodexEntryProb = PlayerPrefs.GetFloat(DRAVODEX_ENTRY_PROB);
            dravodexIntProb = PlayerPrefs.GetFloat(DRAVODEX_INTERSTITIAL_PROB);
            NormalizeProb();
        }
    }

    /// <summary>
    /// Expects entry, inter and banner objects holding am and nn weights. The goprop settings are
    /// passed to AdsController and the rewvid object to RewardedVideoAdsController, both found on
    /// the object tagged GameController. Normalising before SaveProb stores the weights already
    /// scaled, and SaveProb's PlayerPrefs.Save also flushes AdsController's writes.
    /// </summary>
    public void SetProb(JSONNode node)
    {
        admobEntryProb = node["entry"]["am"].AsFloat;
        admobIntProb = node["inter"]["am"].AsFloat;
        admobBannerProb = node["banner"]["am"].AsFloat;
        dravodexEntryProb = node["entry"]["nn"].AsFloat;
        dravodexIntProb = node["inter"]["nn"].AsFloat;
        
        AdsController adsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<AdsController>();
	    adsController.SetAdsShowInof(node["goprop"]["goaafter"].AsInt, node["goprop"]["goaprob"].AsFloat);

        GameObject.FindGameObjectWithTag("GameController").GetComponent<RewardedVideoAdsController>().SetRewardedVideoPrefs(node["rewvid"]);

        NormalizeProb();
        PrintProbs();
        SaveProb();
    }

    private void NormalizeProb()
    {
        // Scales each pair to sum to one. For example, am 0.6 and nn 0.2 give a sum of 0.8 and a
        // factor of 1.25, so 0.75 and 0.25. A zero sum splits the pair evenly at 0.5 each.
        float sum = admobEntryProb + dravodexEntryProb;
        float defVal = 0.5f;

        if (sum == 0)
        {
            admobEntryProb = defVal;
            dravodexEntryProb = defVal;
        }
        else
        {
            float koef = 1.0f / sum;
            admobEntryProb = admobEntryProb * koef;
            dravodexEntryProb = dravodexEntryProb * koef;
        }

        sum = admobIntProb + dravodexIntProb;
        if (sum == 0)
        {
            admobIntProb = defVal;
            dravodexIntProb = defVal;
        }
        else
        {
            float koef = 1.0f / sum;
            admobIntProb = admobIntProb * koef;
            dravodexIntProb = dravodexIntProb * koef;
        }

        // The banner has a single weight, so dividing it by itself gives 1, and a zero becomes 1;
        // it always ends at 1.
        sum = admobBannerProb;
        if (sum == 0)
        {
            admobBannerProb = 1.0f;
        }
        else
        {
            float koef = 1.0f / sum;
            admobBannerProb = admobBannerProb * koef;
        }
    }

    private void PrintProbs()
    {
        Debug.Log("amentryprob: " + admobEntryProb);
        Debug.Log("amintprob: " + admobIntProb);
        Debug.Log("ambanprob: " + admobBannerProb);
        Debug.Log("nnentryprob: " + dravodexEntryProb);
        Debug.Log("nnintprob: " + dravodexIntProb);
    }

    private void SaveProb()
    {
        PlayerPrefs.SetInt(NOT_FIRST_TIME, 1);

        PlayerPrefs.SetFloat(ADMOB_ENTRY_PROB, admobEntryProb);
        PlayerPrefs.SetFloat(ADMOB_INTERSTITIAL_PROB, admobIntProb);
        PlayerPrefs.SetFloat(ADMOB_BANNER_PROB, admobBannerProb);
        PlayerPrefs.SetFloat(DRAVODEX_ENTRY_PROB, dravodexEntryProb);
        PlayerPrefs.SetFloat(DRAVODEX_INTERSTITIAL_PROB, dravodexIntProb);

	PlayerPrefs.Save();
    }

    private void ChooseEntryAdProvider()
    {
        float rand = Random.value;
        
        // Random.value lies in [0,1]. With admobEntryProb 0.75, a draw of 0.5 picks AdMob and a
        // draw of 0.8 picks the house ads, whose readiness is not checked here.
        if (rand < admobEntryProb)
        {
            currEntryAdProvider = admob;
        }
        else
        {
            currEntryAdProvider = dravodex;
        }
    }

    private void ChooseBannerAdProvider()
    {
    }

    private void ChooseInterstitialAdProvider()
    {
        // Keeps drawing until AdMob wins or the house ads have an interstitial ready. When
        // admobIntProb is 0, the loop stops after one pass and keeps the previous provider if the
        // house ads had none.
        bool flag = true;
        do
        {
            float rand = Random.value;
            if (rand < admobIntProb)
            {
                currInterstitialAdProvider = admob;
                flag = false;
            }
            else if (dravodex.IsInterstitialAdLoaded())
            {
                currInterstitialAdProvider = dravodex;
                flag = false;
            }
        } while (flag && 0f < admobIntProb);
    }

    public void ShowAlternativeInterstitialAd()
    {
        // because this ad is already dravodex's, do nothing;
    }
}
