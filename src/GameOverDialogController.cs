/*
 * Shows the highscore, coins, score and multiplier at game over and restarts the game when the
 * dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverDialogController : GenericDialogController
{
    public Text highscoreText;

    public Text highScoreNumberText;
    public Text inGameCoinsText;
    public Text inGameScoreText;
    public Text multiplierText;

    public DialogsController dc;
    public GameController gc;

    public override void Init()
    {
        base.Init();

        highscoreText.text = Texts.Highscore;
        highScoreNumberText.text = gc.Settings.Highscore.ToString();
        inGameCoinsText.text = gc.GetCoins().ToString();
        inGameScoreText.text = gc.GetScore().ToString();
        multiplierText.text = gc.GetScoreMultiplier().ToString();

        // Runs past jump position 30 log an event with UniRate.
        if(gc.GetCurrentJumpPos() > 30)
        {
            UniRate.Instance.LogEvent(true);
        }
    }

    public void ShowLeaderboard()
    {
        GameObject.FindGameObjectWithTag("GameController").GetComponent<LeaderboardController>().ShowTheLeaderboard();
    }

    public void PlayAgain()
    {
        // Hiding calls Close, so any way of dismissing the dialog (this button, Esc or an outside
        // click) may show an ad and then replays.
        dc.HideDialog();
    }

    public override void Close()
    {
        base.Close();

        GameObject.FindGameObjectWithTag("GameController").GetComponent<AdsController>().MaybeShowGameOverAd();
        gc.Replay();
    }
}
