/// <summary>
/// Ad calls the game makes: banner show and hide, entry and interstitial ads loaded and shown, and
/// checks on their state.
/// </summary>
public interface AdsProvider
{
    void ShowBanner();
    void HideBanner();
    void LoadEntryAd();
    void CancelEntryAd();
    void ShowEntryAd();
    void LoadInterstitialAd();
    void ShowInterstitialAd();
    void ShowAlternativeInterstitialAd();
    bool IsAdVisible();
    bool IsEntryAdLoaded();
    bool IsInterstitialAdLoaded();
    void CloseVisibleAds();
}
