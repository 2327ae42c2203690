/*
 * Decides when a rewarded video may be offered and keeps one cached, through a Tapjoy-backed
 * provider. Start, only with ads enabled, builds the provider, reads stored settings, initialises
 * the provider and asks for the first video. Update keeps asking again after each video is used.
 * The provider reports back through VideoFullyWatched and VideoCanceled, and remote JSON can
 * replace the offer distance, cooldown and multi-video setting through SetRewardedVideoPrefs.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class RewardedVideoAdsController : MonoBehaviour
{
    private const string OFFER_VIDEO_AFTER = "OVA";
    private const string MIN_MINUTES_BETWEEN_VIDEOS = "MMBV";
    private const string LAST_VIDEO_VIEW_TIME = "LVVT";
    private const string ALLOW_MULTIPLE_VIDEOS_PER_SESSION = "AMVPS";

    private RewardedVideoAdsProviderAndroidTapjoy tapjoy;
    private RewardedVideoAdsProvider currentRAP;

    /// <summary>
    /// Defaults to ten days ago so the cooldown does not block the first video.
    /// </summary>
    private DateTime lastVideoViewTime = DateTime.UtcNow.AddDays(-10);
    private bool isVideoFullyWatched;

    private GameController gc;

    public RewardedVideoAdsController() {}

    public int OfferVideoAfter { get; set; }
    public int MinMinutesBetweenVideos { get; set; }
    public bool AllowMultipleVideosPerSession { get; set; }

    public void Awake()
    {
	    OfferVideoAfter = 15;
	    MinMinutesBetweenVideos = 1;
	    AllowMultipleVideosPerSession = true;
    }

    public void Start()
    {
        gc = GetComponent<GameController>();
        if (gc.Settings.MustShowAds)
        {
            tapjoy = new RewardedVideoAdsProviderAndroidTapjoy(gc, this);
            ReadPrefs();

            ChooseVideoAdProvider();
            // Init must come before PrecacheVideo, because Init creates the placement that the
            // request uses.
            currentRAP.Init();

            currentRAP.PrecacheVideo();
        }
    }

    private void ChooseVideoAdProvider()
    {
        if (gc.Settings.MustShowAds)
        {
            currentRAP = tapjoy;
        }
    }

    public void SetVideoAdProvider(RewardedVideoAdsProvider rvap)
    {
        currentRAP = rvap;
    }

    public void Update()
    {
        // Asks again when multiple videos are allowed, none is ready, none is playing and the
        // cooldown has passed. The provider skips a new request while one is pending or one is
        // cached.
        if (gc.Settings.MustShowAds && AllowMultipleVideosPerSession && !CanPlayVideoAd()
                && !currentRAP.IsVideoPlaying() && GetMinsFromLastVideo() > MinMinutesBetweenVideos)
        {
            currentRAP.PrecacheVideo();
        }
    }

    public void VideoFullyWatched()
    {
        isVideoFullyWatched = true;
        lastVideoViewTime = DateTime.UtcNow;
        WritePrefs();

        // With multiple videos turned off, no new video is requested after a watched one.
        if (AllowMultipleVideosPerSession)
        {
            currentRAP.PrecacheVideo();
        }
    }

    public void VideoCanceled()
    {
        isVideoFullyWatched = false;
        currentRAP.PrecacheVideo();
    }

    private void ReadPrefs()
    {
        int offerVideoAfter = PlayerPrefs.GetInt(OFFER_VIDEO_AFTER);
        // A positive stored offer distance marks saved settings. Otherwise the Awake defaults are
        // written out.
        if (0 < offerVideoAfter)
        {
            OfferVideoAfter = offerVideoAfter;
            MinMinutesBetweenVideos = PlayerPrefs.GetInt(MIN_MINUTES_BETWEEN_VIDEOS);

            string tempStr = PlayerPrefs.GetString(LAST_VIDEO_VIEW_TIME);
            lastVideoViewTime = DateTime.FromBinary(Convert.ToInt64(tempStr));

            AllowMultipleVideosPerSession = PlayerPrefs.GetInt(ALLOW_MULTIPLE_VIDEOS_PER_SESSION) == 1;
        }
        else
        {
            WritePrefs();
        }
    }

    private void WritePrefs()
    {
        PlayerPrefs.SetInt(OFFER_VIDEO_AFTER, OfferVideoAfter);
        PlayerPrefs.SetInt(MIN_MINUTES_BETWEEN_VIDEOS, MinMinutesBetweenVideos);
        PlayerPrefs.SetString(LAST_VIDEO_VIEW_TIME, lastVideoViewTime.ToBinary().ToString());
	    PlayerPrefs.SetInt(ALLOW_MULTIPLE_VIDEOS_PER_SESSION, AllowMultipleVideosPerSession ? 1 : 0);

    	PlayerPrefs.Save();
    }

    public void SetRewardedVideoPrefs(JSONNode node)
    {
        OfferVideoAfter = node["dist"].AsInt;
        MinMinutesBetweenVideos = node["mins"].AsInt;
        AllowMultipleVideosPerSession = node["mul"].AsBool;
        tapjoy.SetProperties(node["tj"]);
        WritePrefs();
    }

    public bool CanPlayVideoAd()
    {
        return gc.Settings.MustShowAds && currentRAP.CanPlayVideoAd() && GetMinsFromLastVideo() > MinMinutesBetweenVideos
            && gc.GetCurrentJumpPos() > OfferVideoAfter;
    }

    public void PlayVideoAd()
    {
        if (gc.Settings.MustShowAds && currentRAP.CanPlayVideoAd())
        {
            isVideoFullyWatched = false;
            currentRAP.PlayVideoAd();
        }
    }

    private int GetMinsFromLastVideo()
    {
        DateTime currTime = DateTime.UtcNow;
        // Math.Round rounds halves to even: 90 seconds gives 1.5, rounded to 2, and 30 seconds
        // gives 0.5, rounded to 0. With a one-minute setting, the cooldown check needs a rounded
        // 2, so at least 90 seconds.
        return (int)Math.Round((currTime - lastVideoViewTime).TotalMinutes);
    }

    public bool IsVideoPlaying()
    {
        return gc.Settings.MustShowAds && currentRAP.IsVideoPlaying();
    }

    public bool IsVideoFullyWatched()
    {
        return isVideoFullyWatched;
    }
}
