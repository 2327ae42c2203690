/*
 * Fills the house ad interstitial with its title, description and button text, reusing the house
 * ad controller's button sprite. On download it logs the event, then opens the ad's store link.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseAdsInterstitialDialogController : GenericDialogController
{
    public HouseAdsController hac;

    public Text titleHAText;
    public Text haDescText;
    public Text downloadButtonText;
    public Image houseAdButtonImage;

    public AnalyticsController ac;

    public override void Init()
    {
        base.Init();

        titleHAText.text = Texts.HouseAdsDialogTitle;
        haDescText.text = hac.HouseAd.Description;
        downloadButtonText.text = Texts.DownloadAGameButton;

        houseAdButtonImage.sprite = hac.houseAdButtonImage.sprite;
    }

    public void DownloadApp()
    {
        ac.LogEvent("HouseAd", "Download", hac.HouseAd.BundleId, 0L);
        // Uses the interstitial store link, not the exit one.
        Application.OpenURL(hac.HouseAd.StoreURLInt);
    }
}
