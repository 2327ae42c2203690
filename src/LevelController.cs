/*
 * Shows the score multiplier in a label, rewriting it only when the value changes from the last
 * one shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelController : MonoBehaviour
{
    public GameController gc;

    private int level;
    public Text levelText;

    public void Update()
    {
        if (level != gc.GetScoreMultiplier())
        {
            level = gc.GetScoreMultiplier();
            levelText.text = level.ToString();
        }
    }
}
