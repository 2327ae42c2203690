/*
 * Wraps one Tapjoy placement named ContinueGame as a RewardedVideoAdsProvider. Init creates the
 * placement and subscribes to Tapjoy's static placement, video and connect events. The handlers
 * keep flags for connection, a pending request, a cached video and playback, and pass video
 * completion or error back to RewardedVideoAdsController. The cached flag is cleared on play, so
 * the controller's next PrecacheVideo can fetch another video.
 */
using UnityEngine;
using SimpleJSON;
using TapjoyUnity;

public class RewardedVideoAdsProviderAndroidTapjoy : RewardedVideoAdsProvider
{
    private const string TAPJOY_REWARDED_VIDEO_PROB = "TJRVP";

    private TJPlacement p;

    private GameController gc;
    private RewardedVideoAdsController videoAdsController;

    private bool isAdCached;
    private bool isCaching;
    private bool isConnected;
    private bool isVideoFullyWatched;
    private bool isVideoPlaying;

    // probability to play ad (1.0f = 100%)
    private float prob = 1f;

    public RewardedVideoAdsProviderAndroidTapjoy(GameController gc, RewardedVideoAdsController videoAdsController)
    {
        this.gc = gc;
        this.videoAdsController = videoAdsController;
        ReadPrefs();
    }

    private void ReadPrefs()
    {
        // GetFloat returns 0 for a missing key, so the initial 1 is replaced by 0 until
        // SetProperties stores a value.
        prob = PlayerPrefs.GetFloat(TAPJOY_REWARDED_VIDEO_PROB);
    }

    private void WritePrefs()
    {
        PlayerPrefs.SetFloat(TAPJOY_REWARDED_VIDEO_PROB, prob);
    }

    public void SetProperties(JSONNode node)
    {
        prob = node["prob"].AsFloat;
        // There is no Save call here. SetRewardedVideoPrefs calls the controller's WritePrefs
        // right after this, and that saves.
        WritePrefs();
    }

    public void Init()
    {
        p = TJPlacement.CreatePlacement("ContinueGame");

        // placement callbacks
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

        // video callbacks
        Tapjoy.OnVideoStart += HandleVideoStart;
        Tapjoy.OnVideoError += HandleVideoError;
        Tapjoy.OnVideoComplete += HandleVideoComplete;

        Tapjoy.OnConnectFailure += ConnectFailed;
        Tapjoy.OnConnectSuccess += ConnectSuccess;

        // Reads the current connection state. If not yet connected, ConnectSuccess sets it later,
        // and PrecacheVideo does nothing until then.
        isConnected = Tapjoy.IsConnected;
    }

    public void ConnectSuccess()
    {
        isConnected = true;
    }

    public void ConnectFailed()
    {
        Debug.Log("TAPJOY CONNECT FAILED!!!");
        // Only the pending flag is cleared; isConnected is left as it was.
        isCaching = false;
    }

    public void HandleVideoStart()
    {
        isVideoFullyWatched = false;
        isVideoPlaying = true;
    }

    public void HandleVideoError(string status)
    {
        isVideoFullyWatched = false;
        isVideoPlaying = false;
        // An error counts as a cancel, which makes the controller request a new video.
        videoAdsController.VideoCanceled();
    }

    public void HandleVideoComplete()
    {
        isVideoFullyWatched = true;
        isVideoPlaying = false;
        // The controller records the view time, saves it, and may cache the next video.
        videoAdsController.VideoFullyWatched();
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        // Called when the request succeeds. With no content the ready callback never comes, so
        // caching ends here and a later PrecacheVideo asks again.
        if (!placement.IsContentAvailable())
        {
            isCaching = false;
        }
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        // Called when the request fails
        isAdCached = false;
        isCaching = false;
        Debug.Log("TAPJOY request failure: " + placement + " error: " + error);
    }

    public void HandlePlacementContentReady(TJPlacement placement)
    {
        // Called when the content is actually available to display
        isCaching = false;
        isAdCached = true;
    }

    public void HandlePlacementContentShow(TJPlacement placement)
    {
        // Called when the content is shown
    }

    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        // callback triggered also on CANCELLED VIDEOS
        isVideoPlaying = false;
    }

    public bool CanPlayVideoAd()
    {
        return isAdCached;
    }

    public void PlayVideoAd()
    {
        if (gc.Settings.MustShowAds)
        {
            // Clearing the cached flag first makes CanPlayVideoAd false during playback and lets
            // the next PrecacheVideo request a new video. The playing flag is set now instead of
            // waiting for HandleVideoStart.
            isAdCached = false;
            isVideoPlaying = true;
            p.ShowContent();
        }
    }

    public bool IsVideoPlaying()
    {
        return isVideoPlaying;
    }

    public bool IsVideoFullyWatched()
    {
        return isVideoFullyWatched;
    }

    public void PrecacheVideo()
    {
        // isCaching prevents duplicate requests while one is pending; the failure and ready
        // callbacks, and a success with no content, clear it.
        if (isConnected && !isCaching && !isAdCached)
        {
            isCaching = true;
            p.RequestContent();
        }
    }

    public float GetProb()
    {
        return prob;
    }
}
