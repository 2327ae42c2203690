/*
 * Checks the two paid boosts in play, both bought earlier or credited directly. A head start flies
 * the player up dozens of rows, credits each row to the score and uses up one head start, and the
 * score boost offer disappears about three seconds into the run. A score booster raises the level
 * multiplier by five.
 */
using UnityEngine;
using Xunit;

public class BoostTests
{
    [Fact]
    public void HeadStartFliesSeventyFiveRowsCreditingEachAndTheOfferEndsAfterThreeSeconds()
    {
        Launch game = new Launch();
        game.Run("key c", "key c", "tap 826 96", "click BuyHeadStart", "click BuyScoreBooster", "click Close");
        Assert.True(game.Obj("HeadStart").activeSelf);
        Assert.True(game.Obj("ScoreBoost").activeSelf);
        game.Run("right", "click HeadStart");
        // After the first click one head start is still left, and the button stays visible until
        // the second click starts the flight.
        Assert.Equal(1, game.Currency.Balance(DebitableItem.DebitalbeItemType.HEAD_STARTS));
        Assert.True(game.Obj("HeadStart").activeSelf);
        game.Run("wait 0.25", "click HeadStart");
        Assert.Equal(GameController.GameState.InFlight, game.gc.State);
        game.Run("wait 3.2");
        Assert.False(game.Obj("ScoreBoost").activeSelf);
        // Three seconds into the flight the player is between rows 25 and 40, and once it ends,
        // between 75 and 90, with every row counted in the score.
        Assert.InRange(game.gc.GetCurrentJumpPos(), 25, 40);
        game.Run("wait 5");
        Assert.Equal(GameController.GameState.InGame, game.gc.State);
        Assert.InRange(game.gc.GetCurrentJumpPos(), 75, 90);
        Assert.Equal(game.gc.GetCurrentJumpPos(), game.gc.GetScore());
        Assert.Equal(0, game.Currency.Balance(DebitableItem.DebitalbeItemType.HEAD_STARTS));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScoreBoostAddsFiveToTheMultiplier()
    {
        Launch game = new Launch();
        game.Currency.CreditAmmount(DebitableItem.DebitalbeItemType.SCORE_BOOSTS, 1);
        game.gc.uic.NewGame();
        game.Run("tap 940 800", "wait 0.25");
        // A booster adds five to the base multiplier of 1, so the level shows 6 and one jump
        // scores 6.
        Assert.Equal("6", game.Text("levelText"));
        Assert.Equal(0, game.gc.GetCurrentJumpPos());
        game.JumpRight();
        Assert.Equal(6, game.gc.GetScore());
    }
}
