/*
 * Fills the exit confirmation dialog in one of two layouts, one of which promotes a house ad when
 * HouseAdsController has one, and handles that ad's download button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitDialogController : GenericDialogController
{
    public HouseAdsController hac;

    public GameObject withHouseAd;
    public GameObject withoutHouseAd;

    public Text titleHAText;
    public Text haDescText;
    public Text downloadButtonText;
    public Text exitButtonHAText;
    public Text titleText;
    public Text areYouSureText;
    public Text exitButtonText;

    public AnalyticsController ac;

    public override void Init()
    {
        base.Init();

        // Only the visible layout's labels are filled; the other keeps whatever text it had.
        withHouseAd.SetActive(hac.HasHouseAds);
        withoutHouseAd.SetActive(!hac.HasHouseAds);

        if (hac.HasHouseAds)
        {
            titleHAText.text = Texts.ExitGameTitle;
            haDescText.text = hac.HouseAd.Description;
            downloadButtonText.text = Texts.DownloadAGameButton;
            exitButtonHAText.text = Texts.ExitGameButton;
        }
        else
        {
            titleText.text = Texts.ExitGameTitle;
            areYouSureText.text = Texts.AreYouSureToExit;
            exitButtonText.text = Texts.ExitGameButton;
        }
    }

    public void DownloadApp()
    {
        // The download is logged under HouseAd with the ad's bundle id and value 0 before the exit
        // store link opens.
        ac.LogEvent("HouseAd", "Download", hac.HouseAd.BundleId, 0L);
        Application.OpenURL(hac.HouseAd.StoreURLExit);
    }
}
