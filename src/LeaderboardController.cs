/*
 * Signs in to Google Play Games on demand, submits the local highscore when it beats the last
 * score recorded as posted, and opens the leaderboard UI. ShowTheLeaderboard authenticates until a
 * sign-in succeeds, then posts the score before showing the board. PostNewScore does nothing until
 * the user is signed in.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardController : MonoBehaviour {

    public bool IsLoggedIn { get; private set; }

    private GameController gc;

    public void Start() {
        gc = GetComponent<GameController>();

        IsLoggedIn = false;

        // The platform is initialized with a default configuration and activated, so Social calls
        // below go to Play Games.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
    }

    public void ShowTheLeaderboard() {
        if (!IsLoggedIn) {
            // Authentication is asynchronous: posting and showing happen inside the callback, and
            // only on success.
            Social.localUser.Authenticate((bool success) => {
                if (success) {
                    // Sign-in successful
                    IsLoggedIn = true;
                    print("SUCCESSFULLY SIGNED IN TO GPG!!!");
                    PostNewScore();
                    gc.analytics.LogEvent("Leaderboard", "Show", "Show the leaderboard", gc.Settings.Highscore);
                    PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
                }
                else {
                    IsLoggedIn = false;
                    gc.analytics.LogEvent("Leaderboard", "Error", "Error showing the leaderboard", 0);
                    print("ERROR SIGNING IN TO GPG!!!");
                }
            });
        }
        else {
            PostNewScore();
            PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
    }

    public void PostNewScore() {
        // LastSavedHS advances only in the success callback, so a failed report is retried on the
        // next call. For example, with LastSavedHS 40 and Highscore 55, 55 is reported; after
        // success, calls are skipped until a higher score appears.
        if (IsLoggedIn && gc.Settings.LastSavedHS < gc.Settings.Highscore) {
            Social.ReportScore(gc.Settings.Highscore, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
                if (success) {
                    print("new hs successfully posted!");
                    gc.Settings.LastSavedHS = gc.Settings.Highscore;
                    gc.Settings.Save();
                }
                else {
                    print("posting new hs failed!!!");
                    gc.analytics.LogEvent("Leaderboard", "ErrorHS", "Error posting new HS", 0);
                }
            });
        }
    }


}
