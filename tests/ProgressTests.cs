/*
 * Checks what outlasts a launch, and the rules behind scoring and level data. Progress is written
 * through SecurePlayerPrefs into playerprefs.json in the data folder, and a second Launch on that
 * folder must read all of it back. The other tests call ScoreTracker and TileEngine directly and
 * reach private fields through Launch.Private.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void ProgressIsSavedEncryptedAndRestoredAtTheNextLaunch()
    {
        Launch game = new Launch();
        // key c gives 1000 coins and the head start costs 500 of them, which is why 500 remain
        // after the relaunch.
        game.Run("key c", "tap 826 96", "click BuyHeadStart", "click Close");
        game.CollectLetter();
        game.RightTarget().Collectable = game.Take("SHIELD");
        game.JumpRight();
        // The six-second wait lets the run end, so the highscore of 2 and the run count are
        // written before the file is read.
        game.Run("wait 6");
        string prefs = File.ReadAllText(Path.Combine(game.DataDir, "playerprefs.json"));
        // Key names must not appear in plain text, since the saved values go through the
        // encryption.
        Assert.DoesNotContain("COINS", prefs);
        Assert.DoesNotContain("JUMP", prefs);

        Launch next = new Launch(game.DataDir);
        Assert.Equal(500, next.Currency.Balance(DebitableItem.DebitalbeItemType.COINS));
        Assert.Equal(1, next.Currency.Balance(DebitableItem.DebitalbeItemType.HEAD_STARTS));
        Assert.Equal(5, next.Currency.Balance(DebitableItem.DebitalbeItemType.GEMS));
        Assert.Equal(1, next.gc.GetCharsController().GetCharProgress());
        Assert.Equal(2, next.gc.GetTrackingEngine().GetTrackedItem(TrackingEngine.TItems.JUMP).Total);
        Assert.Equal(1, next.gc.GetTrackingEngine().GetTrackedItem(TrackingEngine.TItems.BUY_HEAD_START).Total);
        Assert.Equal(1, next.gc.GetMissionController().GetCurrentMission(2).Progress);
        Assert.Equal(2, next.gc.Settings.Highscore);
        Assert.Equal(2, next.gc.Settings.RunCount);
    }

    [Fact]
    public void SecurePrefsReadBackWhatWasSetAndEmptyForGarbage()
    {
        new Launch();
        // The raw PlayerPrefs value under the same key must differ from the JSON, while the secure
        // reader returns the JSON unchanged.
        SecurePlayerPrefs.SetString("SECRET", "{\"a\":1}");
        Assert.NotEqual("{\"a\":1}", PlayerPrefs.GetString("SECRET"));
        Assert.Equal("{\"a\":1}", SecurePlayerPrefs.GetString("SECRET"));
        // Text that is not a valid cipher and a key never set both read back as an empty string,
        // with no exception.
        PlayerPrefs.SetString("SECRET", "not a cipher");
        Assert.Equal("", SecurePlayerPrefs.GetString("SECRET"));
        Assert.Equal("", SecurePlayerPrefs.GetString("MISSING"));
    }

    [Fact]
    public void TheBestScoreIsKeptAndEveryScoreReported()
    {
        Launch game = new Launch();
        game.gc.Settings.Highscore = 7;
        // The lower score does not replace 7, and the HIGHSCORE tracked item totals 7 as well.
        game.gc.Settings.Highscore = 3;
        Assert.Equal(7, game.gc.Settings.Highscore);
        TrackItem hs = game.gc.GetTrackingEngine().GetTrackedItem(TrackingEngine.TItems.HIGHSCORE);
        Assert.Equal(7, hs.Total);
    }

    [Fact]
    public void PointsFollowTheMultiplierAndTheBonus()
    {
        Launch game = new Launch();
        ScoreTracker tracker = Launch.Private<ScoreTracker>(game.gc, "scoreTracker");
        // With a factor of 2 and a bonus of 5, a jump of 3 must give 21 points, and the SCORE
        // item's last game holds the same 21.
        tracker.SetScoreFactor(2);
        tracker.Bonus = 5;
        tracker.Jump(3);
        Assert.Equal(21, tracker.Score);
        Assert.Equal(21, game.gc.GetTrackingEngine().GetTrackedItem(TrackingEngine.TItems.SCORE).LastGame);
        // After a completed mission set, the multiplier is 3, and NewGame keeps it while clearing
        // the score to 0.
        tracker.MissionSetCompleted();
        tracker.NewGame();
        Assert.Equal(0, tracker.Score);
        Assert.Equal(3, game.gc.GetScoreMultiplier());
    }

    [Fact]
    public void LevelDataKeepsTheRulesOfTheTileEngine()
    {
        Launch game = new Launch();
        // known joins the values of all constant fields of Tiles: the only symbols a tile row may
        // contain.
        string known = string.Concat(typeof(Tiles).GetFields().Where(f => f.IsLiteral).Select(f => f.GetValue(null)));
        // At least 42 tiles must exist.
        Assert.True(Tiles.t.Length >= 42);
        // Every tile must have rows of this same width and use only known symbols. Every known
        // symbol must also occur in some tile.
        int width = Tiles.t[0][0].Length;
        foreach (char[][] tile in Tiles.t)
        {
            Assert.All(tile, row => Assert.Equal(width, row.Length));
            Assert.All(tile, row => Assert.All(row, c => Assert.Contains(c, known)));
        }
        // The first tile's last row must hold a BOX at width / 2, the middle column, rounded down
        // for an even width.
        Assert.Equal(Tiles.BOX, Tiles.t[0][Tiles.t[0].Length - 1][width / 2]);
        Assert.All(known, c => Assert.Contains(Tiles.t, tile => tile.Any(row => row.Contains(c))));

        // The first rows draw every id of group 0, 1 to 5.
        TileEngine te = Launch.Private<TileEngine>(game.Lines, "te");
        List<int> drawn = new List<int>();
        // Thirty draws from group 0 must, between them, produce every id from 1 to 5 as the last
        // recorded tile.
        for (int i = 0; i < 30; i++)
        {
            te.GenerateRandomTile(0);
            drawn.Add(Launch.Private<List<int>>(te, "lastTiles").Last());
        }
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, drawn.Distinct().OrderBy(t => t));
    }
}
