/**
 * Handles the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour {

	// Points towards the GameController
	public GameController gc;

	// Points towards the Text that we display
	public Text scoreText;
    /// <summary>
    /// Starting at -1 makes sure the first Update writes the text, since a real score of 0 would
    /// otherwise match.
    /// </summary>
    private int score = -1;

	// Update is called once per frame
	public void Update () {
		
        int currentScore = gc.GetScore();

        // We only update the text if the score changed
        if (score != currentScore) {
            score = currentScore;
            scoreText.text = score.ToString();
        }
	}
}
