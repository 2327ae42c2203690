/// <summary>
/// Rewarded video: set up, precache, check, play, query playback.
/// </summary>
public interface RewardedVideoAdsProvider
{
    void Init();
    void PrecacheVideo();
    bool CanPlayVideoAd();
    void PlayVideoAd();
    bool IsVideoPlaying();
}
