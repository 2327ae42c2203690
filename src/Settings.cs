/*
 * Reads the launch count, ad flag, high scores and sound switches from PlayerPrefs when
 * constructed, adds one to the launch count and writes everything back at once. The music and
 * sound setters save right away and tell the GameController, but only when the value actually
 * changes. MustShowAds, LastSavedHS and Highscore change only in memory until Save is called.
 */
using UnityEngine;

/// <summary>
/// Player settings kept in PlayerPrefs across launches. Each construction counts one launch.
/// </summary>
public class Settings
{
    private const string RUN_COUNT = "RUN_COUNT";
    private const string MUST_SHOW_ADS = "MUST_SHOW_ADS";
    private const string HIGHSCORE = "HIGHSCORE";
    private const string LAST_SAVED_HS = "LAST_SAVED_HS";
    private const string IS_MUSIC_ON = "IS_MUSIC_ON";
    private const string IS_SOUND_ON = "IS_SOUND_ON";

    private GameController gc;
    private int highscore;
    private bool isMusicOn;
    private bool isSoundOn;

    public Settings(GameController gc)
    {
        this.gc = gc;
        // A key that was never stored reads as 0, so the first launch gives 1.
        RunCount = PlayerPrefs.GetInt(RUN_COUNT) + 1;
        // Ads, music and sound default to on when nothing is stored.
        MustShowAds = PlayerPrefs.GetInt(MUST_SHOW_ADS, 1) == 1;
        highscore = PlayerPrefs.GetInt(HIGHSCORE);
        LastSavedHS = PlayerPrefs.GetInt(LAST_SAVED_HS);
        isMusicOn = PlayerPrefs.GetInt(IS_MUSIC_ON, 1) == 1;
        isSoundOn = PlayerPrefs.GetInt(IS_SOUND_ON, 1) == 1;
        Save();
    }

    public int RunCount { get; private set; }

    public bool MustShowAds { get; set; }

    public int LastSavedHS { get; set; }

    /// <summary>
    /// Every score is reported to the tracking engine; only a better one is kept.
    /// </summary>
    public int Highscore
    {
        get { return highscore; }
        set
        {
            gc.GetTrackingEngine().UpdateHighScore(value);
            // A new best is kept in memory only. It reaches PlayerPrefs on the next Save.
            if (highscore < value)
            {
                highscore = value;
            }
        }
    }

    public bool IsMusicOn
    {
        get { return isMusicOn; }
        set
        {
            // Setting the same value again skips both the save and the GameController notice.
            if (isMusicOn != value)
            {
                isMusicOn = value;
                Save();
                gc.MustSaveSetingsOnExit();
            }
        }
    }

    public bool IsSoundOn
    {
        get { return isSoundOn; }
        set
        {
            if (isSoundOn != value)
            {
                isSoundOn = value;
                Save();
                gc.MustSaveSetingsOnExit();
            }
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt(RUN_COUNT, RunCount);
        PlayerPrefs.SetInt(MUST_SHOW_ADS, MustShowAds ? 1 : 0);
        PlayerPrefs.SetInt(HIGHSCORE, highscore);
        PlayerPrefs.SetInt(LAST_SAVED_HS, LastSavedHS);
        PlayerPrefs.SetInt(IS_MUSIC_ON, isMusicOn ? 1 : 0);
        PlayerPrefs.SetInt(IS_SOUND_ON, isSoundOn ? 1 : 0);
    }
}
