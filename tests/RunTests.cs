/*
 * Plays short runs to check movement, falling, crumbling rows, collectables, enemies, hints and
 * scenery. Each test starts from a fresh Launch and places objects from Take on boxes found
 * through RightTarget or GetBoxAt. It moves with taps or arrow keys, then advances time with wait
 * so that animations finish before state, positions or labels are read. Some checks set private
 * GameController fields or call private methods by reflection, to reach cases that would otherwise
 * need long runs.
 */
using UnityEngine;
using Xunit;

public class RunTests
{
    [Fact]
    public void FirstLaunchAsksForConsentThenShowsTheHudAndTheMenu()
    {
        // accept set to false starts without consent given, so the consent dialog is the first
        // thing shown.
        Launch game = new Launch(accept: false);
        Assert.True(game.gc.dialogsController.cookiesConsentDialog.gameObject.activeSelf);
        // Fifteen lines are built above the line the player stands on.
        Assert.Equal(15, game.Lines.GetCurrentLinesCount() - game.Lines.PlayerOnLine);
        Assert.Equal("5", game.Text("gemsText"));
        Assert.Equal("0", game.Text("scoreText"));
        Assert.Equal("0", game.Text("coinsText"));
        Assert.Equal("1", game.Text("levelText"));

        game.Run("click ShowMoreInfo");
        // ShowMoreInfo must log the opening of the privacy policy page.
        Assert.Matches(@"\[open url\] http://\S+/legal/privacy_policy\.xhtml", game.Output());

        // The bottom menu slides out until consent; then its store button answers.
        game.Run("wait 0.5", "tap 826 96");
        Assert.False(game.gc.dialogsController.storeDialog.gameObject.activeSelf);
        game.Run("click AcceptAndClose", "wait 0.5", "tap 826 96");
        // Acceptance is stored as 1 under CCA, and only after it does the store tap open the
        // dialog.
        Assert.Equal(1, PlayerPrefs.GetInt("CCA"));
        Assert.True(game.gc.dialogsController.storeDialog.gameObject.activeSelf);
    }

    [Fact]
    public void TapsAndArrowsJumpAndScoreByTheMultiplier()
    {
        Launch game = new Launch();
        Vector3 start = game.gc.player.transform.position;
        // A tap at x 900 jumps up and to the right, as the two position checks show, and starts
        // the game.
        game.Run("tap 900 900", "wait 0.25");
        Assert.True(game.gc.player.transform.position.y > start.y);
        Assert.True(game.gc.player.transform.position.x > start.x);
        Assert.Equal(GameController.GameState.InGame, game.gc.State);
        game.Run("tap 100 900", "wait 0.25", "left", "wait 0.25");
        // Three jumps give jump position 3, and with the multiplier at 1 the score label reads 3.
        Assert.Equal(3, game.gc.GetCurrentJumpPos());
        Assert.Equal("3", game.Text("scoreText"));
    }

    [Fact]
    public void StayingOnTheCrumblingBottomRowFallsAndDies()
    {
        Launch game = new Launch();
        game.JumpRight();
        // Within 1.5 seconds the bottom row gives way under the player. Three more seconds lead
        // from dying to the continue dialog.
        game.Run("wait 1.5");
        Assert.Equal(GameController.GameState.InDying, game.gc.State);
        game.Run("wait 3");
        Assert.Equal(GameController.GameState.InContinueGame, game.gc.State);
        // The crumbled rows' boxes went back to the cache when their clips ended.
        Assert.True(Launch.Private<System.Collections.Generic.Stack<BoxController>>(game.gc.GetCache(), "boxes").Count >= 10);
    }

    [Fact]
    public void JumpingOffTheRowEdgeLandsOnNothingAndFalls()
    {
        Launch game = new Launch();
        // Four left jumps bring the player from position 4 to 0, the row's edge, still alive. A
        // fifth jump lands beyond it.
        for (int i = 0; i < 4; i++)
        {
            game.Run("left", "wait 0.25");
        }
        Assert.Equal(GameController.GameState.InGame, game.gc.State);
        Assert.Equal(0, game.Lines.PlayerOnPos);
        game.Run("left", "wait 0.25");
        Assert.Equal(GameController.GameState.InDying, game.gc.State);
    }

    [Fact]
    public void RowsCrumbleFasterWithHeight()
    {
        Launch game = new Launch();
        // The private interval is 0.7 seconds at the start and 0.55 at jump position 100. Both are
        // compared to three decimal places.
        System.Reflection.MethodInfo time = typeof(GameController).GetMethod("GetTimeBetweenDisintegration", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.Equal(0.7f, (float)time.Invoke(game.gc, null), 3);
        typeof(GameController).GetField("_jumpPos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(game.gc, 100);
        Assert.Equal(0.55f, (float)time.Invoke(game.gc, null), 3);
    }

    [Fact]
    public void CoinsGemsAndShieldAreCollectedOnLanding()
    {
        Launch game = new Launch();
        // The three jumps collect 2 coins, one gem on top of the starting 5, and a shield.
        game.RightTarget().Collectable = game.Take("COIN_2");
        game.JumpRight();
        game.RightTarget().Collectable = game.Take("GEM");
        game.JumpRight();
        game.RightTarget().Collectable = game.Take("SHIELD");
        game.JumpRight();
        Assert.Equal("2", game.Text("coinsText"));
        Assert.Equal("6", game.Text("gemsText"));
        Assert.True(game.gc.player.HasShield());
        Assert.Contains("[sound] collectCoin2Sound", game.Output());
        // The half-second wait lets the collect splashes finish, so none of them stays active.
        game.Run("wait 0.5");
        Assert.DoesNotContain(Host.Objects, o => o.name.StartsWith("COLLECT_SPLASH") && o.activeInHierarchy);
    }

    [Fact]
    public void SpringJumpsThreeRowsAndPushMovesSideways()
    {
        Launch game = new Launch();
        // The spring carries the first jump on to jump position 4, three rows higher. By the end
        // of the wait the sprite's rotation is back to 0.
        game.RightTarget().Extra = game.Take("SPRING");
        game.Run("right", "wait 1");
        Assert.Equal(4, game.gc.GetCurrentJumpPos());
        Assert.Equal(0f, game.gc.player.spriteBody.transform.localEulerAngles.z, 2);

        BoxController pushing = game.RightTarget();
        pushing.Extra = game.Take("PUSH_LEFT");
        game.Run("right", "wait 0.5");
        // Landing on PUSH_LEFT leaves the player one position left of the box landed on, with play
        // going on.
        Assert.Equal(pushing.onPos - 1, game.Lines.PlayerOnPos);
        Assert.Equal(GameController.GameState.InGame, game.gc.State);
    }

    [Fact]
    public void BombClearsTheEnemiesAroundIt()
    {
        Launch game = new Launch();
        BoxController target = game.RightTarget();
        GameObject bomb = game.Take("BOMB");
        target.Collectable = bomb;
        // The bomb is given its own box, so the blast is centred there.
        bomb.GetComponent<BombController>().bc = target;
        // Enemies are placed at rows 2 and 5 in the same position. Only the near one must be
        // cleared, and the SE_W_BOMB total becomes 1.
        BoxController near = game.gc.GetBoxAt(2, target.onPos);
        near.StaticEnemy = game.Take("STATIC_ENEMY").GetComponent<StaticEnemyController>();
        BoxController far = game.gc.GetBoxAt(5, target.onPos);
        far.StaticEnemy = game.Take("STATIC_ENEMY").GetComponent<StaticEnemyController>();
        game.JumpRight();
        Assert.False(near.HasStaticEnemy());
        Assert.True(far.HasStaticEnemy());
        Assert.Equal(1, game.gc.GetTrackingEngine().GetTrackedItem(TrackingEngine.TItems.SE_W_BOMB).Total);
    }

    [Fact]
    public void StaticEnemyKillsUnlessAShieldTakesTheHit()
    {
        Launch game = new Launch();
        // The shield takes the first enemy, which is removed, and is used up by it. With no shield
        // left, the second enemy kills.
        game.gc.player.ActivateShield();
        BoxController guarded = game.RightTarget();
        guarded.StaticEnemy = game.Take("STATIC_ENEMY").GetComponent<StaticEnemyController>();
        game.JumpRight();
        Assert.False(guarded.HasStaticEnemy());
        Assert.False(game.gc.player.HasShield());
        Assert.Equal(GameController.GameState.InGame, game.gc.State);

        game.RightTarget().StaticEnemy = game.Take("STATIC_ENEMY").GetComponent<StaticEnemyController>();
        game.JumpRight();
        Assert.Equal(GameController.GameState.InDying, game.gc.State);
    }

    [Fact]
    public void MovingEnemiesHopOnlyWhenThePlayerIsWithinEightRows()
    {
        Launch game = new Launch();
        GameObject near = game.Take("H_LINE_ENEMY");
        // One enemy is 6 rows up and one is 12 rows up, both at position 2. After a jump only the
        // one within eight rows has hopped.
        game.gc.GetBoxAt(6, 2).AddDynamicEnemy(near);
        GameObject far = game.Take("STRAIGHT_LINE_ENEMY");
        BoxController farBox = game.gc.GetBoxAt(12, 2);
        farBox.AddDynamicEnemy(far);
        game.JumpRight();
        game.Run("wait 0.6");
        Assert.NotEqual(2, near.GetComponent<HLineEnemyController>().OnBox.onPos);
        Assert.Same(farBox, far.GetComponent<StraightLineEnemyController>().OnBox);
    }

    [Fact]
    public void HintsShowUntilARunPassesFifteenRows()
    {
        Launch game = new Launch();
        GameObject hints = game.Obj("Hints");
        Assert.True(hints.activeSelf);
        game.DieByWaiting();
        game.Run("click Close", "click PlayAgain");
        Assert.True(hints.activeSelf);

        // Setting _jumpPos to 15 lets this run pass fifteen rows. After it, hints hide and stay
        // hidden in a new launch on the same folder.
        typeof(GameController).GetField("_jumpPos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(game.gc, 15);
        game.DieByWaiting();
        game.Run("click Close", "click PlayAgain");
        Assert.False(hints.activeSelf);
        Assert.False(new Launch(game.DataDir).Obj("Hints").activeSelf);
    }

    [Fact]
    public void CameraFollowsAndShakesWhileTheSceneryMoves()
    {
        Launch game = new Launch();
        Transform camera = Camera.main.transform;
        Transform element = game.Obj("element0").transform;
        Transform strip = game.Get<BGDistortionController>().objs[0].transform;
        GameObject coin = game.Take("COIN_1");
        game.gc.GetBoxAt(6, 0).Collectable = coin;
        // The element's position is kept relative to the camera, so the check below measures
        // movement on screen.
        Vector3 camera0 = camera.position, element0 = element.position - camera0, strip0 = strip.localPosition;
        for (int i = 0; i < 3; i++)
        {
            game.Run("right", "wait 0.25", "left", "wait 0.25");
        }
        Assert.True(camera.position.y > camera0.y);
        // On screen the rows move down by the camera's climb, the elements by about 0.3 of it.
        Assert.InRange((element0.y - (element.position - camera.position).y) / (camera.position.y - camera0.y), 0.15f, 0.45f);
        // The background stays within one unit of the camera's height, and the second distortion
        // strip within five.
        Assert.InRange(game.Obj("Background").transform.position.y - camera.position.y, -1f, 1f);
        Assert.InRange(game.Get<BGDistortionController>().objs[1].transform.position.y - camera.position.y, -5f, 5f);
        // Meanwhile the first strip slides down locally, the sprite's blue channel is not zero and
        // the coin has turned.
        Assert.True(strip.localPosition.y < strip0.y);
        Assert.NotEqual(0f, game.Get<SpriteRenderer>().color.b);
        Assert.NotEqual(0f, coin.transform.rotation.y);

        // key s starts a shake, so the camera's x has already changed 0.05 seconds later.
        game.Run("key s");
        float x = camera.position.x;
        game.Run("wait 0.05");
        Assert.NotEqual(x, camera.position.x);
    }
}
