/*
 * A MonoBehaviour that gates each ad call on gc.Settings.MustShowAds and forwards it to an
 * AdsBalancerAndroid. Awake reads the stored game-over ad settings, starts fetching the remote
 * balancing JSON when ads are on, and creates the balancer. Update then shows the banner after a
 * short delay, hands the downloaded JSON to the balancer once it arrives, and settles the first
 * entry ad. Game-over ads show only past a jump threshold and with a stored probability.
 */
using UnityEngine;

public class AdsController : MonoBehaviour
{
    private const string GAME_OVER_AD_AFTER = "GOAA";
    private const string GAME_OVER_AD_PROB = "GOAP";

    private const string androidProbURL = "http://www.games-studio.example/BoxJump/json/adbalancer_and_v1.json";
    private const string iOSProbURL = "http://www.games-studio.example/BoxJump/json/adbalancer_ios_v1.json";
    private string probURL;

    private WWW www;
    /// <summary>
    /// Set while the remote weights download. Update polls www only while this is true.
    /// </summary>
    private bool isLoadingProbs = false;

    private GameController gc;

    private AdsProvider adsBalancer;

    /// <summary>
    /// Stays true until the first entry ad is either ready or dropped because play has started.
    /// </summary>
    private bool isFirstEntry = true;
    private float timeToShowBanner = 0;
    private float showBannerAfter = 0.2f;
    private bool isBannerNotShown = true;

    public AdsController()
    {
    }

    public bool IsBannerVisible { get; private set; }
    public int GameOverAdAfter { get; private set; }
    public float GameOverAdProb { get; private set; }

    public void Awake()
    {
        ReadPrefs();

    	probURL = androidProbURL;
    	gc = GetComponent<GameController>();

        if (gc.Settings.MustShowAds)
        {
            UpdateRemoteData();
        }

        isFirstEntry = true;
        adsBalancer = new AdsBalancerAndroid(gameObject);
    }

    public void SetAdsShowInof(int gameOverAdAfter, float gameOverAdProb)
    {
        GameOverAdAfter = gameOverAdAfter;
        GameOverAdProb = gameOverAdProb;
        WritePrefs();
    }

    private void ReadPrefs()
    {
        // A stored 0, which is also what a missing key reads as, means no remote settings yet. The
        // threshold then falls back to 20 and GameOverAdProb stays 0, so MaybeShowGameOverAd shows
        // no ad until settings arrive.
        GameOverAdAfter = PlayerPrefs.GetInt(GAME_OVER_AD_AFTER);

        if (0 < GameOverAdAfter)
        {
            GameOverAdProb = PlayerPrefs.GetFloat(GAME_OVER_AD_PROB);
        }
        else
        {
            GameOverAdAfter = 20;
            showBannerAfter = 0.2f;
        }
    }

    private void WritePrefs()
    {
        // There is no Save call here. The balancer's SetProb calls PlayerPrefs.Save after calling
        // SetAdsShowInof.
        PlayerPrefs.SetInt(GAME_OVER_AD_AFTER, GameOverAdAfter);
        PlayerPrefs.SetFloat(GAME_OVER_AD_PROB, GameOverAdProb);
    }

    public void Start()
    {
    }

    public void Update()
    {
        if (isBannerNotShown)
        {
            timeToShowBanner += Time.deltaTime;
            // With showBannerAfter at 0.2, the banner is requested once, on the first frame where
            // the summed frame time passes 0.2 seconds.
            if (timeToShowBanner > showBannerAfter)
            {
                isBannerNotShown = false;
                ShowBanner();
            }
        }

        if (isLoadingProbs && www.isDone)
        {
            isLoadingProbs = false;
            // A response whose trimmed text is 10 characters or fewer is ignored, and the stored
            // weights stay in use.
            if (10 < www.text.Trim().Length)
            {
                ((AdsBalancerAndroid) adsBalancer).SetProb(SimpleJSON.JSON.Parse(www.text));
            }
        }

        if (isFirstEntry && gc.Settings.MustShowAds)
        {
            // If play started before the entry ad was ready, the entry ad is dropped and an
            // interstitial is loaded for later. Otherwise the controller waits in the menu until
            // the entry ad is loaded, then tells gc.
            if (gc.State != GameController.GameState.InMainMenu)
            {
                isFirstEntry = false;
                adsBalancer.CancelEntryAd();
                LoadAd();
            }
            else if (adsBalancer.IsEntryAdLoaded())
            {
                isFirstEntry = false;
                gc.FirstAdLoaded();
            }
        }
    }

    private void UpdateRemoteData()
    {
        www = new WWW(probURL);
        isLoadingProbs = true;

	    PlayerPrefs.Save();
    }

    public void ShowBanner()
    {
        if (!IsBannerVisible && gc.Settings.MustShowAds)
        {
            IsBannerVisible = true;
            adsBalancer.ShowBanner();
        }
    }

    public void HideBanner()
    {
        if (IsBannerVisible && gc.Settings.MustShowAds)
        {
            IsBannerVisible = false;
            adsBalancer.HideBanner();
        }
    }

    public void LoadEntryAd()
    {
        if (gc.Settings.MustShowAds)
        {
            adsBalancer.LoadEntryAd();
        }
    }

    public void LoadAd()
    {
        if (gc.Settings.MustShowAds)
        {
            adsBalancer.LoadInterstitialAd();
        }
    }

    public void ShowEntryAd()
    {
        if (gc.Settings.MustShowAds)
        {
            if (adsBalancer.IsEntryAdLoaded())
            {
                adsBalancer.ShowEntryAd();
            }

            LoadAd();
        }
    }

    public void ShowAd()
    {
        if (gc.Settings.MustShowAds)
        {
            if (adsBalancer.IsInterstitialAdLoaded())
            {
                adsBalancer.ShowInterstitialAd();
            }
            else
            {
                adsBalancer.ShowAlternativeInterstitialAd();
            }

            // The next interstitial is requested right after this call, whether or not one was
            // shown.
            LoadAd();
        }
    }

    public void MaybeShowGameOverAd()
    {
        // Past GameOverAdAfter jumps, the flag is set even when the draw fails. With
        // GameOverAdProb at 0.3, about three game overs in ten show an ad.
        if (gc.Settings.MustShowAds && gc.GetCurrentJumpPos() > GameOverAdAfter)
        {
            gc.GameOverAdWillShowInShortly = true;
            float rand = Random.value;
            if (rand < GameOverAdProb)
            {
                ShowAd();
            }
        }
    }

    private bool IsAdLoaded()
    {
        if (gc.Settings.MustShowAds)
        {
            return adsBalancer.IsInterstitialAdLoaded();
        }
        else
        {
            return false;
        }

    }

    public bool IsAdVisible()
    {
        if (gc.Settings.MustShowAds)
        {
            return adsBalancer.IsAdVisible();
        }
        else
        {
            return false;
        }
    }

    public void CloseVisibleAds()
    {
        if (gc.Settings.MustShowAds)
        {
            adsBalancer.CloseVisibleAds();
        }
    }
}
