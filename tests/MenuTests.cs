/*
 * Checks the menus reached by taps, keys and clicks: pausing, the store, sound and music switches,
 * credits, the exit prompt, the leaderboard, the debug keys and analytics logging. Taps use the
 * screen coordinates held in the constants, while clicks name buttons. Several tests read the log
 * through Output. Others reopen the same data folder with a second Launch to see what was saved.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The bottom menu's buttons are tapped at their places: 192 px high at the screen's bottom.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Each tap sits at y 96, the middle of the 192-pixel bar, with x spread across it for the five
    /// buttons.
    /// </summary>
    private const string SOUND = "tap 96 96", MUSIC = "tap 242 96", LEADERBOARD = "tap 680 96", STORE = "tap 826 96", INFO = "tap 994 96";

    [Fact]
    public void EscOrThePauseButtonPausesAndClosingResumes()
    {
        Launch game = new Launch();
        // The short wait lets play start before esc, so the pause dialog opens. On the menu, esc
        // asks to exit instead, as a later test shows.
        game.Run("right", "wait 0.1", "esc");
        Assert.False(game.gc.IsPlaying);
        Assert.True(game.gc.dialogsController.inGamePauseDialog.gameObject.activeSelf);
        Assert.Equal("200", game.Text("day1NumText"));
        Assert.Equal("Daily Challenge", game.Text("dailyChallengeTitle"));
        Assert.StartsWith("Collect 50 coins", game.Text("missionText0"));
        // The position taken while paused must not change over a one-second wait, which shows that
        // pausing freezes movement.
        Vector3 paused = game.gc.player.transform.position;
        game.Run("wait 1");
        Assert.Equal(paused, game.gc.player.transform.position);
        game.Run("click Close");
        Assert.True(game.gc.IsPlaying);

        // A tap at the top right, where the pause button is, must pause the same way esc does.
        game.Run("tap 1000 1840", "wait 0.1");
        Assert.False(game.gc.IsPlaying);
        Assert.True(game.gc.dialogsController.inGamePauseDialog.gameObject.activeSelf);
    }

    [Fact]
    public void StoreSellsBoostersForCoinsAndRemoveAdsAnswersUnpaid()
    {
        Launch game = new Launch();
        // key c credits 1000 coins, as the debug-key test shows, and the score booster costs 750
        // of them, leaving 250.
        game.Run("key c", STORE, "click BuyScoreBooster");
        Assert.Equal(250, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
        Assert.Equal("1", game.Text("screoBoosterCountText"));
        // With 250 coins the head-start button is not active. Calling BuyHeadStart directly must
        // still change neither balance.
        game.Run("click BuyHeadStart");
        Assert.Contains("no active button BuyHeadStart", game.Output());
        ((StoreDialogController)game.gc.dialogsController.storeDialog).BuyHeadStart();
        Assert.Equal(250, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
        Assert.Equal(0, game.Currency.Balance(DebitableItem.DebitalbeItemType.HEAD_STARTS));

        // The purchase answers unpaid, so ads stay required and the removeAds button stays
        // visible.
        game.Run("click BuyRemoveAds", "wait 0.1");
        Assert.Contains("answered unpaid", game.Output());
        Assert.True(game.gc.Settings.MustShowAds);
        Assert.True(game.Obj("removeAds").activeSelf);
    }

    [Fact]
    public void SoundAndMusicButtonsSwitchAndAreKept()
    {
        Launch game = new Launch();
        // A menu rebuilt at every call still slides out of reach in play.
        game.Get<PauseMenu>().isScalable = true;
        // The first two taps switch sound and music off, and switching music off logs a stop.
        game.Run(SOUND, MUSIC);
        Assert.Contains("[music] stop", game.Output());
        // This tap lands during play, when the menu has slid away, so it must not switch sound
        // back on. The reopened launch below confirms that both settings stayed off.
        game.Run("right", "wait 0.5", SOUND);
        Assert.DoesNotContain("[sound]", game.Output());
        game.Run("quit");

        // A second Launch on the same data folder reads back the saved settings.
        Launch next = new Launch(game.DataDir);
        Assert.False(next.gc.Settings.IsSoundOn);
        Assert.False(next.gc.Settings.IsMusicOn);
        next.Run(SOUND);
        // Switching sound back on plays the button sound at once, so the new setting takes effect
        // without a restart.
        Assert.Contains("[sound] buttonSound", next.Output());
    }

    [Fact]
    public void InfoShowsTheCredits()
    {
        Launch game = new Launch();
        game.Run(INFO);
        Assert.Equal("Credits", game.Text("titleText"));
        Assert.Equal("Music by the studio", game.Text("musicByText"));
    }

    [Fact]
    public void EscOnTheMenuAsksToExitAndExitingLogsItAndQuits()
    {
        Launch game = new Launch();
        game.Run("esc");
        Assert.Equal("Are you sure you want to exit?", game.Text("areYouSureText"));
        game.Run("click ExitGame");
        // Host.HasQuit records the quit request, and the log must hold the exit event.
        Assert.True(Host.HasQuit);
        Assert.Contains("Exit Dialog | Exit | Exit the Game", game.Output());
    }

    [Fact]
    public void LeaderboardSignsInPostsANewHighscoreAndShowsIt()
    {
        Launch game = new Launch();
        game.DieByWaiting();
        // One death and a replay set a highscore of 1 before the leaderboard tap, which then signs
        // in and posts it.
        game.Run("click Close", "wait 0.1", "click PlayAgain", "wait 0.5", LEADERBOARD);
        string shown = game.Output();
        Assert.Contains("[sign-in] signed in", shown);
        Assert.Matches(@"\[leaderboard\] LEADERBOARD_ID_PLACEHOLDER: .*\b1\b", shown);
        // LastSavedHS holding 1 records that this score was posted.
        Assert.Equal(1, game.gc.Settings.LastSavedHS);
    }

    [Fact]
    public void DebugKeysMoveTheChallengeAndCreditAndReset()
    {
        Launch game = new Launch();
        CharsConroller cc = game.gc.GetCharsController();
        System.DateTime started = cc.challengeStartedTime;
        // Together these keys move the challenge start back one day, to midnight, set challengeDay
        // to 2 and nextChar to 1, raise gems from 5 to 105 and set coins to 1000.
        game.Run("key 1", "key 6", "key 6", "key 8", "key g", "key c", "key d");
        Assert.Equal(started.AddDays(-1).Date, cc.challengeStartedTime);
        Assert.Equal(2, cc.challengeDay);
        Assert.Equal(1, cc.nextChar);
        Assert.Equal(105, game.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
        Assert.Equal(1000, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
        game.Run("wait 0.5");
        // After the half-second wait, Progress holds one child per letter of the next word plus
        // three others.
        Assert.Equal(cc.NextWord().Length, game.Obj("Progress").transform.childCount - 3);

        game.Run("key r");
        // key r returns the challenge and both balances to a new player's values: day 0, 5 gems, 0
        // coins.
        Assert.Equal(0, cc.challengeDay);
        Assert.Equal(5, game.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
        Assert.Equal(0, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
    }

    [Fact]
    public void GameEventsGoToBothAnalyticsServices()
    {
        Launch game = new Launch();
        game.Run("right");
        string events = game.Output();
        // A single jump starts a new game, and that one event is logged by both services.
        Assert.Contains("[unity analytics] Game action=NewGame", events);
        Assert.Contains("[google analytics] Game | NewGame | New Game Started", events);
    }
}
