/*
 * Shows and hides the in-game head start, score boost and pause buttons in response to game-flow
 * calls and button taps. NewGame clears the used flags, refreshes the booster buttons from
 * currency balances and starts a three-second window, after which Update hides both boosters while
 * play is on. A booster tap hides its button only when the matching action succeeds. ContinueGame
 * marks both boosters used so that later InitUIButtons calls leave them alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

	public GameController gc;

	public GameObject headStartButton;
	public GameObject scoreBoostButton;
	public GameObject pauseButton;

	public Text scoreBoostsCount;
	public Text headStartsCount;

	private bool isScoreBoosterUsed;
	private bool isHeadStartUsed;

	public DialogsController dialogsController;

	/// <summary>
	/// Seconds left before the booster buttons hide; Update only counts down while gc.IsPlaying, so
	/// time spent paused does not use up the window.
	/// </summary>
	private float timeButtonsVisible;

	/// <summary>
	/// States in which InitUIButtons hides every button, overriding whatever the balance checks
	/// decided.
	/// </summary>
	private GameController.GameState[] invisStates = {
		GameController.GameState.InDying,
		GameController.GameState.InGameOver,
		GameController.GameState.InContinueGame
	};

	public void Update() {
		if (gc.IsPlaying && 0 < timeButtonsVisible) {
			timeButtonsVisible -= Time.deltaTime;
			if (0 >= timeButtonsVisible) {
				headStartButton.SetActive(false);
				scoreBoostButton.SetActive(false);
			}
		}
	}

	public void NewGame() {
		isScoreBoosterUsed = false;
		isHeadStartUsed = false;
		InitUIButtons();
		pauseButton.SetActive(false);
		timeButtonsVisible = 3;
	}

	public void ContinueGame() {
		// Marking both used stops InitUIButtons from showing boosters again during a continued
		// run.
		isScoreBoosterUsed = true;
		isHeadStartUsed = true;
		pauseButton.SetActive(false);
	}

	public void HeadStart() {
		// Nothing changes unless the flight starts, so a tap during a jump or a failed debit leaves
		// the button shown.
		if (gc.HeadStart()) {
			isHeadStartUsed = true;
			headStartButton.SetActive(false);
		}
	}

	public void ScoreBoost() {
		// Debits one score boost here; the button hides and the boost applies only when the debit
		// succeeds.
		if (gc.GetCurrencyController().DebitAmmount(DebitableItem.DebitalbeItemType.SCORE_BOOSTS, 1)) {
			isScoreBoosterUsed = true;
			scoreBoostButton.SetActive(false);
			gc.BoostScore();
		}
	}

	public void GamePaused() {
		pauseButton.SetActive(false);
	}

	public void GameContinued() {
		pauseButton.SetActive(true);
	}

	public void PauseTheGame() {
		gc.PausePlaying();
		dialogsController.ShowInGamePauseDialog();
		headStartButton.SetActive(false);
		scoreBoostButton.SetActive(false);
	}

	public void InitUIButtons() {
    	// Counts and booster visibility are refreshed only while not playing.
    	if (!gc.IsPlaying) {
			if (!isHeadStartUsed) {
				int balance = gc.GetCurrencyController().Balance(DebitableItem.DebitalbeItemType.HEAD_STARTS);
				headStartsCount.text = balance.ToString();
				// A zero balance still writes the count text but hides the button.
				headStartButton.SetActive(0 < balance);
			}
			if (!isScoreBoosterUsed) {
				int balance = gc.GetCurrencyController().Balance(DebitableItem.DebitalbeItemType.SCORE_BOOSTS);
				scoreBoostsCount.text = balance.ToString();
				scoreBoostButton.SetActive(0 < balance);
			}
		}
		for (int i = 0; i < invisStates.Length; i++) {
			if (gc.State == invisStates[i]) {
				headStartButton.SetActive(false);
				scoreBoostButton.SetActive(false);
				pauseButton.SetActive(false);
				break;
			}
		}
	}
}
