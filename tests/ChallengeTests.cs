/*
 * Checks the daily word challenge and the missions through the game's own controllers, mostly by
 * driving play with Launch commands and by setting controller fields or saved data directly.
 * Rewards are read back from the currency balances, and the banners from UI texts and objects.
 * Some tests start a second Launch on the same DataDir to check that progress survives a restart.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    [Fact]
    public void LettersShowProgressAndTheWholeWordPaysTheDaysReward()
    {
        Launch game = new Launch();
        CharsConroller cc = game.gc.GetCharsController();
        string word = cc.NextWord();
        Assert.InRange(word.Length, 3, 6);
        game.CollectLetter();
        Assert.Equal(1, cc.GetCharProgress());
        // The Progress object has one child for each letter plus three other children.
        Assert.Equal(word.Length, game.Obj("Progress").transform.childCount - 3);

        game.Run("esc", "wait 0.1");
        DCDialogController dcd = ((InGamePauseDialogController)game.gc.dialogsController.inGamePauseDialog).dcDialogController;
        Assert.Equal(1, dcd.chars5.Concat(dcd.chars6).Count(c => c.gameObject.activeInHierarchy && c.IsActiv));
        Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d$"), game.Text("timeLeft"));
        Assert.Equal("Today", dcd.days[0].dayText.text);
        game.Run("click Close");

        // Skips forward to the last letter, so the next collected letter completes the word.
        cc.nextChar = word.Length - 1;
        game.CollectLetter();
        Assert.True(cc.IsDailyChallengeCompletedForToday());
        Assert.Equal(1, cc.challengeDay);
        // The first day of the challenge pays 200 coins.
        Assert.Equal(200, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
        // The banners queue: each letter's, then the completion's.
        game.Run("wait 10.5");
        Assert.True(game.Obj("completed").activeSelf);
        Assert.True(game.Obj("daysCompleted0").activeSelf);
    }

    [Fact]
    public void DaysOneToFourPayCoinsAndDayFiveOnPaysTenGems()
    {
        Launch game = new Launch();
        CharsConroller cc = game.gc.GetCharsController();
        cc.challengeDay = 4;
        game.gc.DailyChallengeCompleted();
        // Completing with challengeDay at 4 pays 1000 coins.
        Assert.Equal(1000, game.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
        cc.challengeDay = 7;
        game.gc.DailyChallengeCompleted();
        // At day 7 the test name's ten gems are paid, and the balance of 15 means 5 gems were
        // already held.
        Assert.Equal(15, game.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
    }

    [Fact]
    public void MissionsCompleteWithBannersAndAFinishedSetRaisesTheMultiplier()
    {
        Launch game = new Launch();
        MissionController mc = game.gc.GetMissionController();
        TrackingEngine te = game.gc.GetTrackingEngine();
        // Fifty coins complete mission 0, whose banner appears within half a second.
        te.CoinsCollected(50);
        game.Run("wait 0.5");
        Assert.True(mc.GetCurrentMission(0).IsComplete);
        Assert.Equal("Mission 1 completed: Collect 50 coins", game.Text("missionCompletedText"));

        game.Run("tap 534 96");
        Assert.True(game.Obj("missionCheck0").activeInHierarchy);
        Assert.Equal("Make a score of 50 points in one run. 50 left", game.Text("missionText1"));
        game.Run("click Close");

        for (int i = 0; i < 5; i++)
        {
            te.ShieldCollected();
        }
        game.Currency.CreditAmmount(DebitableItem.DebitalbeItemType.HEAD_STARTS, 1);
        game.gc.uic.NewGame();
        // The head start flight reaches the score mission's 50 points and, with the five shields,
        // completes the first set, which raises the multiplier from 1 to 2.
        game.Run("click HeadStart", "wait 8");
        Assert.Equal(1, mc.GetCurrentMissionSet());
        Assert.Equal(2, game.gc.GetScoreMultiplier());
        Assert.Equal("Collect 30 coins in one run. 30 left", mc.GetCurrentMission(0).GetI18NText());
    }

    [Fact]
    public void AMissionCompletedByTheKillingLandingShowsAtTheNextLaunch()
    {
        Launch game = new Launch();
        // There are 17 landings, each with a three-coin collectable, so 51 coins reach the 50-coin
        // mission, and the last target also holds a static enemy that kills the player on landing.
        for (int i = 0; i < 17; i++)
        {
            BoxController target = 0 == i % 2 ? game.RightTarget() : game.LeftTarget();
            target.Collectable = game.Take("COIN_3");
            if (16 == i)
            {
                target.StaticEnemy = game.Take("STATIC_ENEMY").GetComponent<StaticEnemyController>();
            }
            game.Run(0 == i % 2 ? "right" : "left", "wait 0.25");
        }
        Assert.Equal(GameController.GameState.InDying, game.gc.State);
        game.Run("wait 6");

        Launch next = new Launch(game.DataDir);
        Assert.Empty(Host.Errors);
        Assert.True(next.gc.GetMissionController().GetCurrentMission(0).IsComplete);
        Assert.Equal("Mission 1 completed: Collect 50 coins", next.Text("missionCompletedText"));
        next.JumpRight();
        // The next run still scores 1 for a jump, so completing this mission alone did not raise
        // the multiplier.
        Assert.Equal(1, next.gc.GetScore());
    }

    [Fact]
    public void InOneRunMissionsCountOnlyTheCurrentRun()
    {
        Launch game = new Launch();
        Mission score = game.gc.GetMissionController().GetCurrentMission(1);
        game.JumpRight();
        game.Run("left", "wait 0.25");
        Assert.Equal(2, score.Progress);
        game.Run("wait 6", "click Close", "wait 0.1", "click PlayAgain", "right", "wait 0.25");
        // After the restart only the new run's single jump counts, and the previous run's 2 is not
        // kept.
        Assert.Equal(1, score.Progress);
    }

    [Fact]
    public void TheSetThatRaisesTheMultiplierToThirtyShowsItAndLaterSetsShowTenGems()
    {
        Launch game = new Launch();
        string done = "{\"T\":\"JUMP\",\"IOR\":\"false\",\"A\":\"1\",\"IC\":\"true\",\"P\":\"1\"}";
        string set = "\",\"M\":[" + done + "," + done + "," + done + "]}";
        // Stores a mission state for set 28 in which all three missions are the done entry, so the
        // set finishes at the next launch.
        SecurePlayerPrefs.SetString("MC", "{\"CMS\":\"28" + set);
        game.Run("quit");

        Launch next = new Launch(game.DataDir);
        Assert.Equal(30, next.gc.GetScoreMultiplier());
        Assert.Equal("x30", next.Text("missionSetAwardText"));
        Assert.False(next.Obj("missionSetGemsObject").activeSelf);
        Assert.True(next.Obj("missionSetFactorTextObject").activeSelf);

        // Finishing set 29 keeps the multiplier at 30 and pays 10 gems instead, raising the
        // balance from 5 to 15.
        next.gc.GetMissionController().FromJson(SimpleJSON.JSON.Parse("{\"CMS\":\"29" + set));
        next.Run("wait 5");
        Assert.Equal(30, next.gc.GetScoreMultiplier());
        Assert.Equal(15, next.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
        Assert.Equal("10", next.Text("missionSetGemCountText"));
        Assert.True(next.Obj("missionSetGemsObject").activeSelf);
    }
}
