/*
 * Plays whole runs through Launch to check what follows a death: the continue dialog with its gem
 * and video offers, declining it, and the game-over screen with its leaderboard and replay
 * buttons. Each test builds a fresh Launch and may stage a collectable on the box to the right. It
 * kills the player by waiting, then feeds clicks and waits through Run and reads labels, balances
 * and the GameController state.
 */
using Xunit;

public class ContinueTests
{
    [Fact]
    public void ContinuingWithGemsCostsOneThenTwoAndDecliningEndsTheGame()
    {
        Launch game = new Launch();
        // COIN_2 on the next box lets the final check show that coins from the run are kept after
        // the continue is declined: 2 coins, gems untouched.
        game.RightTarget().Collectable = game.Take("COIN_2");
        game.DieByWaiting();
        Assert.True(game.gc.dialogsController.continueGameDialog.gameObject.activeSelf);
        // The first death asks for 1 gem. After paying, the balance falls from the starting 5 to
        // 4.
        Assert.Equal("1", game.Text("gemsCountText2"));
        game.Run("click ContinueWithGems");
        Assert.Equal(GameController.GameState.InMainMenu, game.gc.State);
        Assert.Equal(4, game.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
        // The paid continue keeps jump position 1 rather than resetting the run.
        Assert.Equal(1, game.gc.GetCurrentJumpPos());

        game.DieByWaiting();
        // A second death in the same run doubles the price to 2. Closing instead of paying leaves
        // gems at 4.
        Assert.Equal("2", game.Text("gemsCountText2"));
        // The short wait gives the game-over dialog time to open before its state and labels are
        // read.
        game.Run("click Close", "wait 0.1");
        Assert.Equal(GameController.GameState.InGameOver, game.gc.State);
        Assert.True(game.gc.dialogsController.gameOverDialog.gameObject.activeSelf);
        Assert.Equal("2", game.Text("inGameCoinsText"));
        Assert.Equal(4, game.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
        Assert.Equal(2, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
    }

    [Fact]
    public void WithGemsShortOnlyAVideoIsOfferedAndItContinuesWithoutGems()
    {
        Launch game = new Launch();
        game.Currency.DebitAmmount(DebitableItem.DebitalbeItemType.GEMS, 5);
        // OfferVideoAfter set to 0 makes a video available on this first death, so the dialog
        // still opens with zero gems.
        game.gc.GetComponent<RewardedVideoAdsController>().OfferVideoAfter = 0;
        game.DieByWaiting();
        Assert.True(game.gc.dialogsController.continueGameDialog.gameObject.activeSelf);
        Assert.True(game.Obj("continueWithVideo").activeSelf);
        Assert.False(game.Obj("continueWithGems").activeSelf);

        game.Run("click ContinueWithVideo", "wait 1");
        Assert.Equal(GameController.GameState.InMainMenu, game.gc.State);
        Assert.Equal(0, game.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
        // SPEND_GEMS staying at 0 shows that the video path spends nothing.
        Assert.Equal(0, game.gc.GetTrackingEngine().GetTrackedItem(TrackingEngine.TItems.SPEND_GEMS).Total);
        Assert.Contains("[video] watched to the end", game.Output());
    }

    [Fact]
    public void WithNoGemsAndNoVideoTheRunGoesStraightToGameOver()
    {
        Launch game = new Launch();
        // OfferVideoAfter is left as it is here. With no gems the state goes straight to
        // InGameOver, with no dialog in between.
        game.Currency.DebitAmmount(DebitableItem.DebitalbeItemType.GEMS, 5);
        game.DieByWaiting();
        Assert.Equal(GameController.GameState.InGameOver, game.gc.State);
    }

    [Fact]
    public void GameOverShowsTheRunAndPlayAgainStartsANewOne()
    {
        Launch game = new Launch();
        game.RightTarget().Collectable = game.Take("COIN_3");
        game.JumpRight();
        // The jump right collects COIN_3 and the left jump brings the score to 2. The six-second
        // wait leads to the continue dialog, which Close declines.
        game.Run("left", "wait 0.25", "wait 6", "click Close", "wait 0.1");
        Assert.Equal("2", game.Text("highScoreNumberText"));
        Assert.Equal("2", game.Text("inGameScoreText"));
        Assert.Equal("3", game.Text("inGameCoinsText"));
        Assert.Equal("1", game.Text("multiplierText"));
        Assert.Equal(3, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));

        // Output is read and dropped before the click, so the check below looks only at what the
        // click logs.
        game.Output();
        game.Run("click ShowLeaderboard");
        Assert.Contains("[leaderboard] score 2 reported", game.Output());

        game.Run("click PlayAgain");
        Assert.Equal(GameController.GameState.InMainMenu, game.gc.State);
        Assert.Equal(0, game.gc.GetScore());
        // PlayAgain rebuilds the board at 15 lines with the score at 0, and a jump right starts
        // play again from the menu state.
        Assert.Equal(15, game.Lines.GetCurrentLinesCount());
        game.JumpRight();
        Assert.Equal(GameController.GameState.InGame, game.gc.State);
    }
}
