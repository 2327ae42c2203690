/*
 * Shows the tap-to-jump hint overlay at the start of each game until a game ends with the player
 * past jump position 15. That choice is stored in PlayerPrefs, so the overlay stays hidden on
 * later launches. NewGame re-arms the overlay and GameStarted hides it; the left animator appears
 * half a second after each reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintsController : MonoBehaviour {

    private const string DONT_SHOW_HINTS = "HINTS";

    public Animator leftAnimator;
    public Animator rightAnimator;

    public Text tapToJumpLeftText;
    public Text tapToJumpRightText;

    float time = 0f;

    private bool dontShowHints = false;
    private GameController gc;

    public void Start() {
        // GetInt returns 0 for a missing key, so hints show until the flag has been written as 1.
        dontShowHints = (PlayerPrefs.GetInt(DONT_SHOW_HINTS) == 1);

        tapToJumpLeftText.text = Texts.TapToJumpLeftHint;
        tapToJumpRightText.text = Texts.TapToJumpRightHint;

        if (dontShowHints) {
            gameObject.SetActive(false);
        }
        else {
            // gc is looked up only when hints are shown; GameOver checks dontShowHints first, so
            // the hidden case never reads gc.
            gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            leftAnimator.gameObject.SetActive(false);
        }

    }

    public void Update() {
        // time stops counting once it passes 0.5 seconds, so the left hint is switched on once per
        // reset.
        if (time < 0.5f) {
            time += Time.deltaTime;
            if (time > 0.5f) {
                leftAnimator.gameObject.SetActive(true);
            }
        }
    }

    public void GameStarted() {
        gameObject.SetActive(false);
    }

    public void NewGame() {
        if(!dontShowHints) {
            gameObject.SetActive(true);
            time = 0f;
            leftAnimator.gameObject.SetActive(false);
        }
    }

    public void GameOver() {
        if (!dontShowHints && 15 < gc.GetCurrentJumpPos()) {
            dontShowHints = true;
            PlayerPrefs.SetInt(DONT_SHOW_HINTS, 1);
            PlayerPrefs.Save();
        }


    }
}
