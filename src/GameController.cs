/*
 * Runs one endless-climb round at a time as a Unity component. Update dispatches on a GameState
 * value and reads keys, taps and buffered inputs, then starts coroutines that move the player from
 * box to box while lines of boxes are added above the camera and crumble away below it. Landing on
 * a box scores it and applies whatever sits on it: springs, coins, gems, letters, bombs, shields
 * or enemies. A death runs a timed dying phase that saves progress, then offers a continue paid
 * with gems or a video, or shows game over. State names the phase and IsPlaying says whether play
 * advances; most coroutines re-check both each frame.
 */
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Base jump duration in seconds. It is also the gap between bottom-line removals while dying,
    /// and the unit that spring and push jump times are scaled by.
    /// </summary>
    private const float SIMPLE_JUMP_TIME = 0.2f;
    /// <summary>
    /// With the next constant, bounds the seconds between bottom-line removals.
    /// GetTimeBetweenDisintegration slides from the maximum at jump position 0 down to the minimum
    /// at MIN_DISINTEGRATION_TIME_AT.
    /// </summary>
    private const float TIME_BETWEEN_DISINTEGRATION_MIN = 0.4f;
    private const float TIME_BETWEEN_DISINTEGRATION_MAX = 0.7f;
    /// <summary>
    /// Jump position from which lines crumble at the fastest rate.
    /// </summary>
    private const int MIN_DISINTEGRATION_TIME_AT = 200;
    public const float INITIAL_OFFSET = -10000f;
    /// <summary>
    /// Lines a head start flies over.
    /// </summary>
    public const int FLIGHT_DISTANCE = 75;
    /// <summary>
    /// Seconds UpdateDying runs before saving and moving on to the continue or game over step.
    /// </summary>
    public const float DYING_TIME = 3f;
    public AnalyticsController analytics;
    public DialogsController dialogsController;
    private CharsConroller charController;
    public DCProgressChars dcpc;
    private TrackingEngine trackingEngine;
    /// <summary>
    /// Seconds spent in InDying so far; NewGame and ContinueGame zero it.
    /// </summary>
    private float currentDyingTime;
    /// <summary>
    /// Countdown to the next bottom-line removal while dying; it restarts at SIMPLE_JUMP_TIME after
    /// each removal.
    /// </summary>
    private float currentDisintegrateLineOnDyingTime;
    private Cache cache;
    /// <summary>
    /// Daily challenge rewards: entries 0 to 3 are coins for days 1 to 4, and entry 4 is gems for
    /// any later day.
    /// </summary>
    public static int[] DC_REWARDS = { 200, 350, 500, 1000, 10 };
    private CollectableEngine ce;
    /// <summary>
    /// True while a spring or side-push jump is under way. Dynamic enemies are ignored until
    /// Jumping lands and clears it.
    /// </summary>
    private bool inBigJump;
    private LinesController lc;
    public PlayerController player;
    /// <summary>
    /// Replays in this session, sent with each Replay analytics event.
    /// </summary>
    private int replays;
    public HintsController hintsController;
    /// <summary>
    /// This flag and the next hold a jump asked for during InJump, which CheckMustJump carries out
    /// once the player is back in InGame. At most one is set, because each is set only while the
    /// other is clear.
    /// </summary>
    private bool mustJumpLeft;
    private bool mustJumpRight;
    /// <summary>
    /// False while paused or between rounds. Update, line upkeep and the move coroutines hold play
    /// still while it is false.
    /// </summary>
    public bool IsPlaying { get; private set; }
    /// <summary>
    /// While set, CheckMustJump ignores all jump input. Update clears it once the ads controller
    /// reports no visible ad.
    /// </summary>
    public bool GameOverAdWillShowInShortly { get; set; }

    private GameState _state;
    public GameState State
    {
        get
        {
            return _state;
        }
        // The old value is read before the assignment, so the new-game event and hint fire only
        // when leaving the main menu for a play state. For example, InMainMenu to InJump logs,
        // while InJump to InGame does not.
        private set
        {
            if (_state == GameState.InMainMenu)
            {
                if (value == GameState.InGame || value == GameState.InFlight || value == GameState.InJump)
                {
                    analytics.LogEvent("Game", "NewGame", "New Game Started", trackingEngine.GetTrackedItem(TrackingEngine.TItems.NEW_GAME).Total);
                    hintsController.GameStarted();
                }
            }
            _state = value;
            // Every assignment, even one to the same value, resets the music volume and rebuilds
            // the UI buttons. So audioManager and uic must exist before the first assignment in
            // NewGame.
            if (State == GameState.InContinueGame || State == GameState.InGameOver)
            {
                audioManager.SetMusicVolumeToGameOverLevel();
            }
            else
            {
                audioManager.SetMusicVolumeToPlayLevel();
            }
            uic.InitUIButtons();
        }
    }
    /// <summary>
    /// Makes the first Update request the entry ad exactly once.
    /// </summary>
    private bool mustLoadAd = true;
    /// <summary>
    /// Lines a spring jump climbs. With 3, CollectExtra takes the odd, diagonal branch, and
    /// UpdateScore adds 3 to the jump position.
    /// </summary>
    private int jumpDist = 3;

    private CurrencyController currencyController;

    private MissionController missionController;

    public enum GameState
    {
        InGame, InJump, InFlight, InDying, InMainMenu, InGameOver, InContinueGame
    }

    private PauseMenu pm;
    /// <summary>
    /// Continues used in this run. Only NewGame zeroes it, and it doubles the gem price of each
    /// further continue.
    /// </summary>
    private int continueGameCount;
    /// <summary>
    /// Run coins already moved to the bank by earlier deaths in this run, so GameOver credits only
    /// the difference.
    /// </summary>
    private int bankedCoins;
    /// <summary>
    /// Set by MustSaveSetingsOnExit and cleared after the dying phase saves. ExitGame saves the
    /// secure prefs only when it is set.
    /// </summary>
    private bool savePrefsOnExit;
    private AudioManager audioManager;
    private AdsController adsController;

    public Settings Settings { get; private set; }
    public bool IsCookiesConsentAccepted { get; set; }

    public void Awake()
    {
        GameOverAdWillShowInShortly = false;
        // Consent is stored as an int under "CCA". Any other value, including the 0 that
        // PlayerPrefs returns for a missing key, counts as not accepted and shows the consent
        // dialog below.
        this.IsCookiesConsentAccepted = PlayerPrefs.GetInt("CCA") == 1;

        replays = 0;
        charController = new CharsConroller(this);

        // trackingEngine is built first because the score tracker and mission controller take it
        // in their constructors. In the same way, currencyController comes before the in-game
        // currency controller that wraps it.
        trackingEngine = new TrackingEngine();
        scoreTracker = new ScoreTracker(trackingEngine);
        currencyController = new CurrencyController();
        ingameCurrencyController = new IngameCurrencyController(currencyController);
        Settings = new Settings(this);
        missionController = new MissionController(trackingEngine, this);
        // Day 0 of the letter challenge is recorded as complete right away, so missions see it
        // from the first launch; the first frame's Update checks them once every Start has run.
        if (charController.challengeDay == 0)
        {
            trackingEngine.DailyChallengeCompleted(0);
        }

        // These components must sit on the same GameObject, since Update and the state setter call
        // into them without checks.
        pm = GetComponent<PauseMenu>();
        audioManager = GetComponent<AudioManager>();
        adsController = GetComponent<AdsController>();

        if (!IsCookiesConsentAccepted)
        {
            dialogsController.ShowCookiesConsentDialog();
        }
    }

    public void FirstAdLoaded()
    {
        // The entry ad is shown only with consent, while still in the main menu, and after the
        // first run. Otherwise a regular ad is only loaded.
        if (IsCookiesConsentAccepted && State == GameState.InMainMenu && Settings.RunCount > 1)
        {
            this.adsController.ShowEntryAd();
        }
        else
        {
            adsController.LoadAd();
        }
    }

    public void Start()
    {
        // Start runs after every Awake, so the mission controller exists here. The score factor
        // comes from the mission level before NewGame runs.
        scoreTracker.SetScoreFactor(missionController.GetCurrentLevel());
        cache = GetComponent<Cache>();
        lc = new LinesController(cache, this);
        ce = new CollectableEngine(this, charController);
        // NewGame leaves the game in InMainMenu, and PausePlaying then also tells the UI the game
        // is paused.
        NewGame();
        PausePlaying();
    }

    public void DailyChallengeCompleted()
    {
        // Day 3, for example, credits DC_REWARDS[2], which is 500 coins. Day 5 or later credits
        // DC_REWARDS[4], which is 10 gems.
        trackingEngine.DailyChallengeCompleted(charController.challengeDay);
        if (charController.challengeDay < 5)
        {
            currencyController.CreditAmmount(DebitableItem.DebitalbeItemType.COINS, DC_REWARDS[charController.challengeDay - 1]);
        }
        else
        {
            currencyController.CreditAmmount(DebitableItem.DebitalbeItemType.GEMS, DC_REWARDS[4]);
        }
    }

    public void StartPlaying()
    {
        // StartPlaying and PausePlaying only flip IsPlaying and notify the UI; State stays as it
        // is.
        IsPlaying = true;
        uic.GameContinued();
    }
    public void PausePlaying()
    {
        IsPlaying = false;
        uic.GamePaused();
    }

    public void Update()
    {
        if (mustLoadAd)
        {
            mustLoadAd = false;
            adsController.LoadEntryAd();
        }

        CharsControllerDebugUpdate();

        // The banner shows only in the main menu or while InGame is paused; every other state
        // hides it.
        switch (State)
        {
            case GameState.InMainMenu:
                UpdateInMainMenu();
                adsController.ShowBanner();
                break;
            case GameState.InGame:
                if (IsPlaying)
                {
                    UpdateInGame();
                    adsController.HideBanner();
                }
                else
                {
                    adsController.ShowBanner();
                }
                break;
            case GameState.InJump:
                if (IsPlaying)
                {
                    UpdateInJump();
                }
                adsController.HideBanner();
                break;
            case GameState.InFlight:
                if (IsPlaying)
                {
                    UpdateInFlight();
                }
                adsController.HideBanner();
                break;
            case GameState.InDying:
                UpdateDying();
                adsController.HideBanner();
                break;
            case GameState.InGameOver:
                UpdateInGameOver();
                adsController.HideBanner();
                break;
            case GameState.InContinueGame:
                UpdateInContinueGame();
                adsController.HideBanner();
                break;
            default:
                break;
        }
        // While dying, the lines are left to UpdateDying, which removes them itself. Line upkeep
        // and mission checks run in every other state, and crumbling runs only while playing.
        if (State != GameState.InDying)
        {
            RemoveUnvisibleLines();
            AddNewLines();
            if (IsPlaying)
            {
                DisintegrateLastLine();
            }

            missionController.Update();
        }
        // This runs every frame, so the input block lasts only while an ad is visible, or until
        // the next Update if none is showing.
        if (GameOverAdWillShowInShortly && !adsController.IsAdVisible())
        {
            GameOverAdWillShowInShortly = false;
        }
    }

    /// <summary>
    /// Keyboard shortcuts for the following: moving the daily challenge start and end dates by a
    /// day, stepping the challenge day and next letter, showing challenge progress, crediting 100
    /// gems or 1000 coins, shaking the camera, and resetting letters, tracking, missions and
    /// currency. They are read every frame in every state.
    /// </summary>
    private void CharsControllerDebugUpdate()
    {
        if (Input.GetKeyDown("1"))
        {
            charController.challengeStartedTime = charController.challengeStartedTime.AddDays(-1).Date;
            print("challenge started time: " + charController.challengeStartedTime);
        }
        if (Input.GetKeyDown("2"))
        {
            charController.challengeStartedTime = charController.challengeStartedTime.AddDays(1).Date;
            print("challenge started time: " + charController.challengeStartedTime);
        }
        if (Input.GetKeyDown("3"))
        {
            charController.challengeEndedTime = charController.challengeEndedTime.AddDays(-1).Date;
            print("challenge ended time: " + charController.challengeEndedTime);
        }
        if (Input.GetKeyDown("4"))
        {
            charController.challengeEndedTime = charController.challengeEndedTime.AddDays(1).Date;
            print("challenge ended time: " + charController.challengeEndedTime);
        }
        if (Input.GetKeyDown("5"))
        {
            charController.challengeDay--;
            print("challenge day: " + charController.challengeDay);
        }
        if (Input.GetKeyDown("6"))
        {
            charController.challengeDay++;
            print("challenge day: " + charController.challengeDay);
        }
        if (Input.GetKeyDown("7"))
        {
            charController.nextChar--;
            print("next char: " + charController.nextChar);
        }
        if (Input.GetKeyDown("8"))
        {
            charController.nextChar++; print("next char: " + charController.nextChar);
        }
        if (Input.GetKeyDown("d"))
        {
            dcpc.ShowDCProgress();
        }
        if (Input.GetKeyDown("g"))
        {
            currencyController.CreditAmmount(DebitableItem.DebitalbeItemType.GEMS, 100);
        }
        if (Input.GetKeyDown("c"))
        {
            currencyController.CreditAmmount(DebitableItem.DebitalbeItemType.COINS, 1000);
        }
        if (Input.GetKeyDown("s"))
        {
            Camera.main.gameObject.GetComponent<CameraController>().ShakeTheCamera();
        }
        if (Input.GetKeyDown("r"))
        {
            charController.Reset();
            trackingEngine.Reset();
            missionController.Reset();
            currencyController.Reset();
        }
    }
    private void UpdateDying()
    {
        // For DYING_TIME seconds, removes the bottom line every SIMPLE_JUMP_TIME seconds while any
        // lines remain. With 0.2 s spacing, about 15 lines can go in the 3 seconds.
        if (currentDyingTime < DYING_TIME)
        {
            currentDyingTime += Time.deltaTime;
            currentDisintegrateLineOnDyingTime -= Time.deltaTime;
            // The countdown starts at whatever value it last held; after each removal it restarts
            // at 0.2.
            if (0 >= currentDisintegrateLineOnDyingTime && 0 < lc.GetCurrentLinesCount())
            {
                lc.RemoveZeroLine();
                currentDisintegrateLineOnDyingTime = SIMPLE_JUMP_TIME;
            }
        }
        else
        {
            // Once the timer runs out, the score is passed to the settings, all progress is saved
            // and PlayerPrefs is flushed. That save covers everything pending, so the exit-save
            // flag is cleared.
            Settings.Highscore = GetScore();
            charController.SaveAll();
            currencyController.Save();
            trackingEngine.GameOver();
            missionController.Save();
            Settings.Save();
            savePrefsOnExit = false;
            PlayerPrefs.Save();

            GoToInContinueGame();
        }
    }

    private void GoToInContinueGame()
    {
        State = GameState.InContinueGame;

        // CanContinue is checked after entering InContinueGame. With neither a free video nor
        // enough gems, the state moves straight on to InGameOver.
        if (CanContinue())
        {
            State = GameState.InContinueGame;
            dialogsController.ShowContinueGameDialog();
        }
        else
        {
            GoToInGameOver();
        }
    }

    public void GoToInGameOver()
    {
        State = GameState.InGameOver;
    }

    private void UpdateInContinueGame()
    {
    }

    private void UpdateInGameOver()
    {
        // Checked each frame, so the game over dialog opens as soon as no other dialog is on
        // screen, and it is never opened on top of itself.
        if (!dialogsController.IsDialogVisible)
        {
            dialogsController.ShowGameOverDialog();
        }
    }

    public void Replay()
    {
        lc.DestroyCurrentLines();
        player.Reset();
        // `replays += 1` passes the new count, so the first replay logs 1. Lines and player are
        // cleared before NewGame rebuilds them.
        analytics.LogEvent("Game", "Replay", "Play again", replays += 1);
        NewGame();
    }
    private void RemoveUnvisibleLines()
    {
        // Needs more than 10 lines. The bottom line goes once its y is more than one unit below
        // the camera's lower edge. Zeroing lastRowDestroyedBefore makes DisintegrateLastLine start
        // crumbling the new bottom line on its next call.
        if (IsPlaying && 10 < lc.GetCurrentLinesCount())
        {
            BoxLineController bcl = lc.GetLineAt(0);
            if (bcl.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize - 1)
            {
                lastRowDestroyedBefore = 0f;
                lc.RemoveZeroLine();
            }
        }
    }
    private void AddNewLines()
    {
        if (IsPlaying)
        {
            BoxLineController bcl = lc.GetTopLine();
            // Adds at most one line per frame while the top line sits below the camera's upper
            // edge plus 3 units, so filling the view can take several frames.
            if (bcl.transform.position.y < Camera.main.transform.position.y + Camera.main.orthographicSize + 3f)
            {
                lc.AddNewTile();
            }
        }
    }

    private float lastRowDestroyedBefore;
    private void DisintegrateLastLine()
    {
        if (IsPlaying)
        {
            if (lastRowDestroyedBefore == 0f)
            {
                lc.GetLineAt(0).StartDisintegration();
            }
            lastRowDestroyedBefore += Time.deltaTime;
            if (GetTimeBetweenDisintegration() <= lastRowDestroyedBefore)
            {
                lastRowDestroyedBefore = 0f;

                if (lc.PlayerOnLine == 0)
                {
                    player.FallDown();
                    FallDownAndDie();
                }
                else
                {
                    lc.RemoveZeroLine();
                }
            }
        }
    }

    private float GetTimeBetweenDisintegration()
    {
        // Linear ramp: jump position 0 gives 0.7 s, and 100 gives 0.4 + 0.3 × 0.5 = 0.55 s. 200
        // and above give 0.4 s.
        return JumpPos > MIN_DISINTEGRATION_TIME_AT ? TIME_BETWEEN_DISINTEGRATION_MIN : TIME_BETWEEN_DISINTEGRATION_MIN + (TIME_BETWEEN_DISINTEGRATION_MAX - TIME_BETWEEN_DISINTEGRATION_MIN) * (1 - (float)JumpPos / MIN_DISINTEGRATION_TIME_AT);
    }
    private void UpdateInMainMenu()
    {
        // Escape opens the exit dialog only when no other dialog is up. Jump input is also read
        // here, so the first jump starts the run from the menu.
        if (Input.GetKeyDown(KeyCode.Escape) && !dialogsController.IsDialogVisible)
        {
            dialogsController.ShowExitDialog();
        }
        if (State == GameState.InMainMenu)
        {
            CheckMustJump();
        }
    }
    private void UpdateInGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !dialogsController.IsDialogVisible)
        {
            uic.PauseTheGame();
        }
        if (State == GameState.InGame)
        {
            CheckMustJump();
        }
    }

    /// <summary>
    /// Returns true when a jump was started. A buffered or arrow-key right jump wins when both
    /// directions are present, and taps split the screen at half its width.
    /// </summary>
    private bool CheckMustJump()
    {
        if (GameOverAdWillShowInShortly)
        {
            return false;
        }

        if (mustJumpRight || Input.GetKeyDown(KeyCode.RightArrow))
        {
            mustJumpRight = false;
            player.FaceLeftDir(false);
            trackingEngine.Jump();
            audioManager.PlayJump();
            // On the very first jump from the menu (not playing, jump position 0),
            // ResetPlayerToZero runs before the target box is chosen.
            if (!IsPlaying && JumpPos == 0)
            {
                lc.ResetPlayerToZero();
            }
            JumpTo(lc.JumpRight(1), SIMPLE_JUMP_TIME);

            return true;
        }
        if (mustJumpLeft || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            mustJumpLeft = false;
            player.FaceLeftDir(true);
            trackingEngine.Jump();
            audioManager.PlayJump();
            if (!IsPlaying && JumpPos == 0)
            {
                lc.ResetPlayerToZero();
            }
            JumpTo(lc.JumpLeft(1), SIMPLE_JUMP_TIME);

            return true;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (!dialogsController.IsDialogVisible && Utils.isNotTouchedOverGUI())
            {
                if (!IsPlaying)
                {
                    // While not playing, taps lower than pm.MenuHeight() belong to the menu and
                    // start no jump.
                    if (Input.mousePosition.y < pm.MenuHeight())
                    {
                        return false;
                    }
                }
                trackingEngine.Jump();
                if (Input.mousePosition.x < Screen.width / 2)
                {
                    player.FaceLeftDir(true);
                    audioManager.PlayJump();
                    if (!IsPlaying && JumpPos == 0)
                    {
                        lc.ResetPlayerToZero();
                    }
                    JumpTo(lc.JumpLeft(1), SIMPLE_JUMP_TIME);
                }
                else
                {
                    player.FaceLeftDir(false);
                    audioManager.PlayJump();
                    if (!IsPlaying && JumpPos == 0)
                    {
                        lc.ResetPlayerToZero();
                    }
                    JumpTo(lc.JumpRight(1), SIMPLE_JUMP_TIME);
                }

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Flies only from InGame or InMainMenu, and takes the head start from the stock only then.
    /// </summary>
    public bool HeadStart()
    {
        if ((State == GameState.InGame || State == GameState.InMainMenu)
            && currencyController.DebitAmmount(DebitableItem.DebitalbeItemType.HEAD_STARTS, 1))
        {
            trackingEngine.HeadStartUsed();
            // The flight length in lines is the target box's line minus the current line. FlightTo
            // passes it on, so the jump position, and with it the score, rises by that many lines
            // during the flight.
            int pStart = lc.PlayerOnLine;
            BoxController bc = lc.GetBoxFlightAfterLines(FLIGHT_DISTANCE);
            int pEnd = bc.onLine.GetLinePos();


            audioManager.PlayHeadStartActivated();
            FlightTo(bc, pEnd - pStart);
            return true;
        }
        return false;
    }

    public void MissionCompleted(int num)
    {
        dcpc.MissionCompleted(num);
        analytics.LogEvent("Mission", "MissionCompleted", "Mission Completed", num);
    }


    public void MissionSetCompleted()
    {
        // At score factor 30, finishing a set pays
        // MissionController.GEMS_ON_SET_COMPLETE_AFTER_MAX gems instead of raising the factor.
        if (scoreTracker.Factor == 30)
        {
            ingameCurrencyController.CollectGems(MissionController.GEMS_ON_SET_COMPLETE_AFTER_MAX);
        }
        else
        {
            scoreTracker.MissionSetCompleted();
        }
        dcpc.MissionSetCompleted();

        analytics.LogEvent("Mission", "SetCompleted_" + missionController.GetCurrentMissionSet(), "Mission Set Completed", missionController.GetCurrentMissionSet());
    }

    public void BoostScore()
    {
        // The bonus adds to the factor in GetScoreMultiplier; for example, factor 2 with one boost
        // gives 7.
        scoreTracker.Bonus += 5;
        audioManager.PlayScoreBoosterActivated();
        trackingEngine.ScoreBoostUsed();
    }

    public int GetCurrentJumpPos()
    {
        return JumpPos;
    }

    public int GetCurrentLocalPlayerPos()
    {
        return lc.PlayerOnLine;
    }

    public int GetCurrentLinesCount()
    {
        return lc.GetCurrentLinesCount();
    }

    private int _jumpPos;
    private ScoreTracker scoreTracker;
    private IngameCurrencyController ingameCurrencyController;
    /// <summary>
    /// Only rises are passed to the score tracker. For example, going from 10 to 13 scores a jump
    /// of 3, while setting a lower value scores nothing.
    /// </summary>
    private int JumpPos
    {
        get { return _jumpPos; }
        set
        {
            int jumpDif = value - _jumpPos;
            if (0 < jumpDif)
            {
                scoreTracker.Jump(jumpDif);
            }
            _jumpPos = value;
        }
    }
    public BackgroundElementsController bec;
    public UIController uic;

    /// <summary>
    /// Input during a jump is stored, not acted on. One arrow key or tap sets a pending direction,
    /// and an opposite input is dropped until the pending one is used.
    /// </summary>
    private void UpdateInJump()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !dialogsController.IsDialogVisible)
        {
            uic.PauseTheGame();
        }
        else
        {
            if (!mustJumpLeft && Input.GetKeyDown(KeyCode.RightArrow))
            {
                mustJumpRight = true;
            }
            else if (!mustJumpRight && Input.GetKeyDown(KeyCode.LeftArrow))
            {
                mustJumpLeft = true;
            }
            if (Input.GetMouseButtonDown(0))
            {
                if (!mustJumpRight)
                {
                    if (Input.mousePosition.x < Screen.width / 2)
                    {
                        mustJumpLeft = true;
                        return;
                    }
                }
                if (!mustJumpLeft)
                {
                    mustJumpRight = true;
                }
            }
        }
    }

    private void UpdateInFlight()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !dialogsController.IsDialogVisible)
        {
            uic.PauseTheGame();
        }
    }

    private void FlightTo(BoxController newBox, int levelsInBetween)
    {
        // The player is unpaused and put in InFlight before the coroutine starts, so FlyTo's state
        // check passes on its first frame.
        StartPlaying();
        State = GameState.InFlight;

        player.StartJetPack();

        StartCoroutine(FlyTo(newBox, levelsInBetween));
    }
    /// <summary>
    /// Flies in a straight line over 7.5 seconds of play time. levelRate spreads the lines over
    /// that time: 75 lines give 10 per second, and each whole unit of progress adds one to JumpPos.
    /// Lines not yet counted when the flight ends are added at once.
    /// </summary>
    IEnumerator FlyTo(BoxController target, int levelsInBetween)
    {
        Vector2 start = player.transform.position;
        Vector3 end = target.transform.position;

        float time = 15f / 2f;
        var i = 0.0f;
        var rate = 1.0f / time;

        float hopHeight = Mathf.Abs(end.y - start.y);

        float levelProgress = 0f;
        float levelRate = levelsInBetween / time;

        while (i < 1.0f)
        {
            // Paused time does not move the flight forward. A state change away from InFlight ends
            // the flight where it is, crediting no more levels.
            if (IsPlaying)
            {
                if (State != GameState.InFlight)
                {
                    yield break;
                }
                i += Time.deltaTime * rate;

                // Move our position a step closer to the target.
                player.transform.position = Vector2.Lerp(start, end, i);

                if (0 < levelsInBetween)
                {
                    levelProgress += Time.deltaTime * levelRate;
                    // The strict 1 < progress test counts a line only once progress passes 1.
                    while (1 < levelProgress && 0 < levelsInBetween)
                    {
                        levelProgress--;
                        JumpPos++;
                        levelsInBetween--;
                    }
                }

            }
            yield return null;
        }
        if (0 < levelsInBetween)
        {
            JumpPos += levelsInBetween;
        }
        player.transform.position = end;

        if (State == GameState.InFlight)
        {
            BoxController landingBC;

            // After landing, the player hops once toward the middle: right from the left half of
            // the line, left otherwise. With 5 boxes, 5 / 2 is 2, so position 1 hops right.
            if (lc.PlayerOnPos < lc.GetLineAt(lc.PlayerOnLine).BoxCount() / 2)
            {
                player.FaceLeftDir(false);
                landingBC = lc.JumpRight(1);
            }
            else
            {
                player.FaceLeftDir(true);
                landingBC = lc.JumpLeft(1);
            }

            player.EndJetPack();
            StartPlaying();

            // From here the landing hop is a normal jump, with its enemy and collectable checks.
            State = GameState.InJump;

            StartCoroutine(Jumping(landingBC, SIMPLE_JUMP_TIME));
        }
    }
    private void JumpTo(BoxController newBox, float time)
    {
        // The player animation and InJump are set before the coroutine, so Jumping sees InJump
        // from its first frame.
        player.Jump();
        StartPlaying();
        State = GameState.InJump;
        StartCoroutine(Jumping(newBox, time));
    }

    public void ContinuePlayingAfterPause()
    {
        StartPlaying();
    }

    private void GameOver()
    {
        print("Game Over!");
        // DestroyCurrentGame clears IsPlaying, which stops line upkeep, crumbling and jump input.
        State = GameState.InDying;
        hintsController.GameOver();
        DestroyCurrentGame();
        // Coins picked up in the run go to the bank when the player dies, less those banked at an
        // earlier death of the run. Gems are credited straight to the bank balance by GetGems'
        // source, not here.
        currencyController.CreditAmmount(DebitableItem.DebitalbeItemType.COINS, ingameCurrencyController.Coins - bankedCoins);
        // For example, 12 coins at the first death credits 12 and banks 12; reaching 20 by the
        // next death credits 8.
        bankedCoins = ingameCurrencyController.Coins;
    }

    private void FallDownAndDie()
    {
        GameOver();
        audioManager.PlayFallDownAndDie();
        StartCoroutine(FallDown());
    }

    IEnumerator FallDown()
    {
        // Drops the player 10 units over 1.2 seconds, stopping early if the state leaves InDying.
        Vector2 start = player.transform.position;
        Vector3 end = player.transform.position;
        end.y -= 10f;

        float time = 1.2f;
        var i = 0.0f;
        var rate = 1.0f / time;

        while (i < 1.0f)
        {
            if (State != GameState.InDying)
            {
                break;
            }
            i += Time.deltaTime * rate;

            // Move our position a step closer to the target.
            player.transform.position = Vector2.Lerp(start, end, i);

            yield return null;
        }
    }

    private void DieAndFlyAway()
    {
        GameOver();
        player.Dying();
        StartCoroutine(FlyAway());
    }

    IEnumerator FlyAway()
    {
        // Lifts the player 10 units over 4 seconds. UpdateDying leaves InDying after 3 seconds, so
        // the rise usually stops about three quarters of the way up.
        Vector2 start = player.transform.position;
        Vector3 end = player.transform.position;
        end.y += 10f;

        float time = 4f;
        var i = 0.0f;
        var rate = 1.0f / time;

        while (i < 1.0f)
        {
            if (State != GameState.InDying)
            {
                break;
            }
            i += Time.deltaTime * rate;

            player.transform.position = Vector2.Lerp(start, end, i);

            yield return null;
        }
    }

    private void DestroyCurrentGame()
    {
        IsPlaying = false;
    }

    private void NewGame()
    {
        // Full reset for a fresh run: counters, buffered jumps, score, lines, camera, background,
        // player and run currency. State is set to InMainMenu before the lines are rebuilt, and
        // IsPlaying is cleared so the run waits for the first jump.
        hintsController.NewGame();
        continueGameCount = 0;
        bankedCoins = 0;

        charController.NewGame();
        trackingEngine.NewGame();
        scoreTracker.NewGame();

        mustJumpLeft = false;
        mustJumpRight = false;
        inBigJump = false;
        State = GameState.InMainMenu;

        // Written to the backing field, so the reset does not go through the scoring setter.
        _jumpPos = 0;
        ce.NewGame();
        lc.NewGame();
        currentDyingTime = 0f;
        UpdatePlayerPos();
        // The starting box is activated, as a landing would activate it.
        lc.GetBoxAtPlayer().Activate();

        // set game paused
        IsPlaying = false;
        lastRowDestroyedBefore = 0f;
        Camera.main.gameObject.GetComponent<CameraController>().NewGame();
        bec.NewGame();

        player.ResetPlayer();
        uic.NewGame();
        ingameCurrencyController.NewGame();
    }

    public void ContinueGame()
    {
        // Rebuilds the board for a continue but keeps score, jump position, run coins and
        // bankedCoins. continueGameCount rises, which doubles the next gem price and rules out
        // another video continue. Like NewGame, it ends paused in InMainMenu.
        audioManager.PlayContinueGame();
        lc.DestroyCurrentLines();
        player.Reset();
        continueGameCount++;
        trackingEngine.ContinueGame();
        mustJumpLeft = false;
        mustJumpRight = false;
        inBigJump = false;

        uic.ContinueGame();

        State = GameState.InMainMenu;

        lc.NewGame();
        currentDyingTime = 0f;
        UpdatePlayerPos();
        lc.GetBoxAtPlayer().Activate();

        // set game paused
        IsPlaying = false;
        lastRowDestroyedBefore = 0f;
        Camera.main.gameObject.GetComponent<CameraController>().NewGame();
        bec.NewGame();

        player.ResetPlayer();
    }

    IEnumerator Jumping(BoxController target, float time)
    {
        // Moves the player along a sine arc whose peak is half the vertical distance: at i = 0.5
        // the lift is the whole hopHeight, and at 0 and 1 it is zero. A fall-through target starts
        // the fall animation before takeoff.
        Vector2 start = player.transform.position;

        var i = 0.0f;
        var rate = 1.0f / time;

        float hopHeight = Mathf.Abs(target.transform.position.y - start.y) * 0.5f;

        if (target.isFallTrough)
        {
            player.FallDown();
        }

        bool mustContinueJump = true;
        // Before takeoff, dynamic enemies on the box being left are met, except in a spring or
        // push jump. MeetWithADynamicEnemy returns true only when a shield kills them, so a death
        // cancels the jump.
        if (!inBigJump && lc.GetBoxAtPlayer().HasDynamicEnemies())
        {
            mustContinueJump = MeetWithADynamicEnemy(lc.GetBoxAtPlayer());
        }
        if (mustContinueJump)
        {
            while (i < 1.0f)
            {
                if (IsPlaying)
                {
                    if (State != GameState.InJump)
                    {
                        break;
                    }
                    i += Time.deltaTime * rate;

                    float sin = Mathf.Sin(Mathf.PI * i);
                    float height = sin * hopHeight;

                    // Move our position a step closer to the target.	
                    player.transform.position = Vector2.Lerp(start, target.transform.position, i) + Vector2.up * height;
                }
                else
                {
                    // While paused, the coroutine waits, but it quits if the round has gone back
                    // to the menu, game over or continue state.
                    if (State == GameState.InMainMenu || State == GameState.InGameOver || State == GameState.InContinueGame)
                    {
                        yield break;
                    }
                }
                yield return null;
            }
            // inBigJump is cleared before the landing checks, so enemies on the landing box are
            // met normally.
            inBigJump = false;
            player.transform.position = target.transform.position;

            // The landing applies only if nothing, such as a death, changed the state during the
            // jump.
            if (GameState.InJump == State)
            {
                if (target.isFallTrough)
                {
                    cache.PutObject(target.gameObject);
                    FallDownAndDie();
                }
                else
                {
                    target.Activate();
                    UpdateScore(target);
                    // InGame is set before the box's contents are handled. A spring here can start
                    // a new jump (InJump), and an enemy can end the run.
                    State = GameState.InGame;
                    if (target.HasExtra())
                    {
                        // The hop's direction, taken from whether the target lies right of the
                        // start, decides which way a diagonal spring sends the player.
                        CollectExtra(target, (start.x < target.transform.position.x));
                    }
                    if (target.HasCollectable())
                    {
                        CollectCollectable(target);
                    }
                    if (target.HasStaticEnemy())
                    {
                        MeetWithAStaticEnemy(target);
                    }
                    if (target.HasDynamicEnemies())
                    {
                        MeetWithADynamicEnemy(target);
                    }
                }
            }
        }
    }

    IEnumerator RotateAround(float time, bool right)
    {
        // Spins the sprite one full turn over `time` seconds of play, stopping if the jump ends,
        // then clears the x and z rotation while keeping y.
        float i = 0.0f;
        Vector3 dir = new Vector3(0, 0, 1);

        while (i < time)
        {
            if (IsPlaying)
            {
                if (State != GameState.InJump)
                {
                    break;
                }

                player.spriteBody.transform.Rotate(dir, -360 / time * Time.deltaTime, Space.Self);
                i += Time.deltaTime;
            }
            yield return null;
        }
        player.spriteBody.transform.localEulerAngles = new Vector3(0, player.spriteBody.transform.localEulerAngles.y, 0);
    }

    public void DynamicEnemyArivedAt(BoxController bc)
    {
        // Only an enemy reaching the player's exact line and position counts as a meeting.
        if (lc.PlayerOnLine == bc.onLine.GetLinePos() && lc.PlayerOnPos == bc.onPos)
        {
            MeetWithADynamicEnemy(bc);
        }
    }

    private void MeetWithAStaticEnemy(BoxController who)
    {
        // A shield absorbs the hit and kills the box's enemies. Without one, the enemy attacks,
        // InJump is moved to InGame, and the player dies.
        if (player.HasShield())
        {
            player.RemoveShield();
            trackingEngine.StaticEnemyKilledWithAShield();
            audioManager.PlayKillEnemy();
            who.KillEnemies();
        }
        else
        {
            who.StaticEnemy.GetComponent<EnemyController>().Attack();
            //PLAER DIES
            if (State == GameState.InJump)
            {
                State = GameState.InGame;
            }
            audioManager.PlayDieFromEnemy();
            DieAndFlyAway();
        }
    }

    private bool MeetWithADynamicEnemy(BoxController who)
    {
        // Ignored (returns false) during a flight or a spring or push jump. Returns true only when
        // a shield kills the enemies, and the first enemy's component decides which kill is
        // tracked.
        if (State != GameState.InFlight && !inBigJump)
        {
            if (player.HasShield())
            {
                player.RemoveShield();
                GameObject o = who.DynamicEnemyAt(0);
                if (null != o.GetComponent<HLineEnemyController>())
                {
                    trackingEngine.LineEnemyKilledWithAShield();
                }
                else if (null != o.GetComponent<StraightLineEnemyController>())
                {
                    trackingEngine.DiagonalEnemyKilledWithAShield();
                }
                audioManager.PlayKillEnemy();
                who.KillEnemies();
                return true;
            }
            else
            {
                //PLAER DIES
                audioManager.PlayDieFromEnemy();
                DieAndFlyAway();
            }
        }
        return false;
    }

    private void UpdateScore(BoxController bc)
    {
        // A spring box advances the jump position by jumpDist (3); any other box advances it by 1.
        if (bc.HasExtra() && "SPRING".Equals(bc.Extra.tag))
        {
            JumpPos += jumpDist;
        }
        else
        {
            JumpPos += 1;
        }
    }

    private void CollectCollectable(BoxController what)
    {
        // Collectables are matched by tag. An unknown tag triggers nothing, but the box still
        // clears its collectable below.
        switch (what.Collectable.tag)
        {

            case "GEM":
                GemCollected(what.Collectable);
                break;
            case "COIN_1":
                CoinCollected(1, what.Collectable);
                break;
            case "COIN_2":
                CoinCollected(2, what.Collectable);
                break;
            case "COIN_3":
                CoinCollected(3, what.Collectable);
                break;
            case "CHAR":
                CharCollected(what.Collectable);
                break;
            case "BOMB":
                BombActivated(what);
                break;
            case "SHIELD":
                ShieldActivated(what);
                break;

            default:
                break;
        }
        what.CollectCollectable();
    }

    private void BombActivated(BoxController box)
    {
        trackingEngine.BombCollected();
        audioManager.PlayActivateBomb();
        // The bomb receives the tracking engine so its own effects can be counted.
        box.Collectable.GetComponent<BombController>().GoOff(trackingEngine);
    }

    private void ShieldActivated(BoxController box)
    {
        trackingEngine.ShieldCollected();
        audioManager.PlayCollectShield();
        player.ActivateShield();
    }

    private void CharCollected(GameObject ch)
    {
        trackingEngine.DaillyLetterCollected();
        LightSplashOnCollect(ch);
        charController.CharCollected();
        audioManager.PlayDailyLetterCollected();
        //if day challenge complete
        if (charController.IsDailyChallengeCompletedForToday())
        {
            // replace chars with normal coins
            for (int i = cache.activeLetters.Count - 1; 0 <= i; i--)
            {
                BoxController bc = cache.activeLetters[i].transform.parent.GetComponent<BoxController>();
                cache.PutObject(cache.activeLetters[i]);
                bc.Collectable = cache.GetObject("COIN_1");
            }
        }
        else
        {
            //else change letters to this new one
            for (int i = 0; i < cache.activeLetters.Count; i++)
            {
                cache.activeLetters[i].GetComponent<InGameCharController>().SetChar(charController.GetNextChar());
            }
        }
        dcpc.ShowDCProgress();
    }

    private void CoinCollected(int count, GameObject coin)
    {
        // Values 2 and 3 have their own sounds; any other count plays the single-coin sound. The
        // count is tracked and added to the run's coins.
        switch (count)
        {
            case 1:
                audioManager.PlayCollectCoin1();
                break;
            case 2:
                audioManager.PlayCollectCoin2();
                break;
            case 3:
                audioManager.PlayCollectCoin3();
                break;
            default:
                audioManager.PlayCollectCoin1();
                break;
        }

        trackingEngine.CoinsCollected(count);
        ingameCurrencyController.CollectCoins(count);
        LightSplashOnCollect(coin);
    }

    private void GemCollected(GameObject gem)
    {
        // Each gem counts as one for tracking and for the run's currency.
        trackingEngine.GemCollected(1);
        ingameCurrencyController.CollectGems(1);
        audioManager.PlayCollectGem();

        LightSplashOnCollect(gem);
    }

    private void LightSplashOnCollect(GameObject c)
    {

        // Random.Range with ints excludes the upper bound, so r is 1, 2 or 3, which picks one of
        // three splash effects from the cache.
        int r = Random.Range(1, 4); // randomize a number between 1 and 3
        string name = null;
        switch (r)
        {
            case 1:
                {
                    name = "COLLECT_SPLASH_1";
                    break;
                }
            case 2:
                {

                    name = "COLLECT_SPLASH_2";
                    break;
                }
            case 3:
                {

                    name = "COLLECT_SPLASH_3";
                    break;
                }
            default:
                {

                    name = "COLLECT_SPLASH_1";
                    break;
                }
        }
        GameObject returned = cache.GetObject(name);
        returned.transform.position = c.transform.position;
        returned.GetComponent<LightSplashController>().PlayAnim();
    }

    private void CollectExtra(BoxController what, bool right)
    {
        // With jumpDist 3, finalTime is 2.25, so the jump lasts 2.25 × 0.2 = 0.45 s and the spin
        // 0.95 × 0.45 ≈ 0.43 s, ending just before landing. Even distances go straight up, and odd
        // ones follow the hop direction.
        if ("SPRING".Equals(what.Extra.tag))
        {
            trackingEngine.JumpWithSpring();

            float finalTime = jumpDist * 0.75f;
            float rotationTime = finalTime * 0.95f;
            what.Extra.GetComponent<SpringController>().GoOff();
            // Set before JumpTo, so the new Jumping skips the dynamic enemies on the spring box.
            inBigJump = true;
            if (jumpDist % 2 == 0)
            {
                JumpTo(lc.JumpStraight(jumpDist), finalTime * SIMPLE_JUMP_TIME);
            }
            else if (right)
            {
                JumpTo(lc.JumpRight(jumpDist), finalTime * SIMPLE_JUMP_TIME);
            }
            else
            {
                JumpTo(lc.JumpLeft(jumpDist), finalTime * SIMPLE_JUMP_TIME);
            }
            player.FaceLeftDir(!right);
            audioManager.PlaySpringJump();
            StartCoroutine(RotateAround(rotationTime * SIMPLE_JUMP_TIME, right));
        }
        else if ("PUSH_LEFT".Equals(what.Extra.tag))
        {
            trackingEngine.PushSideSpring();

            what.Extra.GetComponent<SpringController>().GoOff();
            // A side push lasts 0.75 × 0.2 = 0.15 s and moves the player one way whatever the hop
            // direction was.
            float finalTime = 0.75f;
            audioManager.PlaySideSpringJump();
            inBigJump = true;
            JumpTo(lc.PushLeft(), finalTime * SIMPLE_JUMP_TIME);
            player.FaceLeftDir(true);
        }
        else if ("PUSH_RIGHT".Equals(what.Extra.tag))
        {
            trackingEngine.PushSideSpring();

            what.Extra.GetComponent<SpringController>().GoOff();
            float finalTime = 0.75f;
            audioManager.PlaySideSpringJump();
            inBigJump = true;
            JumpTo(lc.PushRight(), finalTime * SIMPLE_JUMP_TIME);
            player.FaceLeftDir(false);
        }
    }

    public BoxController GetBoxAt(int line, int pos)
    {
        // Returns null for a negative index, a line at or past the current count, or a position
        // past that line's boxes.
        if (0 > pos || 0 > line || line >= GetCurrentLinesCount())
        {
            return null;
        }
        BoxLineController bcl = lc.GetLineAt(line);
        if (pos >= bcl.BoxCount())
        {
            return null;
        }
        return bcl.GetBoxAt(pos);
    }

    private void UpdatePlayerPos()
    {
        // Snaps the player onto the box it stands on.
        BoxController bc = lc.GetBoxAtPlayer();
        player.transform.position = bc.transform.position;
    }
    public Cache GetCache()
    {
        return cache;
    }

    public CollectableEngine getCollectableEngine()
    {
        return ce;
    }



    public MissionController GetMissionController()
    {
        return missionController;
    }

    public CurrencyController GetCurrencyController()
    {
        return currencyController;
    }
    public CharsConroller GetCharsController()
    {
        return charController;
    }

    public int GetScoreMultiplier()
    {
        return scoreTracker.Factor + scoreTracker.Bonus;
    }
    public int GetScore()
    {
        return scoreTracker.Score;
    }
    public int GetCoins()
    {
        // Shows the bank balance only on the main menu before any jump of the run (jump position
        // 0). Otherwise it shows the coins collected this run.
        return ShowTotalOrCurrentAmmountOfCurrencies() ? currencyController.Balance(DebitableItem.DebitalbeItemType.COINS) : ingameCurrencyController.Coins;
    }
    public int GetGems()
    {
        // Always the bank's gem balance, never a per-run count.
        return (currencyController.Balance(DebitableItem.DebitalbeItemType.GEMS));
    }

    private bool ShowTotalOrCurrentAmmountOfCurrencies()
    {
        if (State == GameState.InMainMenu && 0 == _jumpPos)
        {
            return true;
        }

        return false;
    }

    public bool CanContinueWithVideo()
    {
        // A video continue is offered only for the first continue of a run.
        return continueGameCount == 0 && GetComponent<RewardedVideoAdsController>().CanPlayVideoAd();
    }

    public int GetGemsToContinue()
    {
        // Two to the power of continues used: 1 gem at first, then 2, 4, 8.
        return Mathf.RoundToInt(Mathf.Pow(2, continueGameCount));
    }

    public bool CanContinue()
    {
        // True if either a video or enough banked gems can pay for the next continue.
        return (CanContinueWithVideo() || ((GetGemsToContinue() <= currencyController.Balance(DebitableItem.DebitalbeItemType.GEMS))));
    }

    public void ExitGame()
    {
        // Secure prefs are saved only if flagged since the last dying-phase save.
        if (savePrefsOnExit)
        {
            SecurePlayerPrefs.Save();
        }
        analytics.LogExit();
        Application.Quit();
    }

    public void MustSaveSetingsOnExit()
    {
        savePrefsOnExit = true;
    }

    public TrackingEngine GetTrackingEngine()
    {
        return trackingEngine;
    }

    public void SetAdsRemoved(bool remove)
    {
        // Turning ads off while they were on plays the purchase sound, refreshes an open store
        // dialog and logs the purchase. Any other call just sets MustShowAds to the inverse of
        // `remove`. Settings and PlayerPrefs are saved either way.
        if (remove)
        {
            adsController.HideBanner();
        }
        if (Settings.MustShowAds && remove)
        {
            Settings.MustShowAds = false;
            audioManager.PlayShopBuyItem();
            if (dialogsController.IsDialogVisible)
            {
                dialogsController.storeDialog.Init();
            }
            analytics.LogEvent("Store", "RemoveAds", "Remove Ads purchased", 0);
            Debug.Log("Remove Ads");
        }
        else
        {
            Settings.MustShowAds = !remove;
        }

        Settings.Save();
        PlayerPrefs.Save();
    }
}
