/*
 * Builds the pause dialog from the embedded daily challenge and mission dialogs plus the five day
 * reward labels, and resumes play when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGamePauseDialogController : GenericDialogController
{
    public DCDialogController dcDialogController;
    public MissionDialogController missionDialogController;

    public Text day1NumText;
    public Text day2NumText;
    public Text day3NumText;
    public Text day4NumText;
    public Text day5NumText;

    public override void Init()
    {
        base.Init();

        // The embedded dialogs are refreshed on each show.
        dcDialogController.Init();
        missionDialogController.Init();

        day1NumText.text = GameController.DC_REWARDS[0].ToString();
        day2NumText.text = GameController.DC_REWARDS[1].ToString();
        day3NumText.text = GameController.DC_REWARDS[2].ToString();
        day4NumText.text = GameController.DC_REWARDS[3].ToString();
        day5NumText.text = GameController.DC_REWARDS[4].ToString();
    }

    public override void Close()
    {
        base.Close();

        // Reached through HideDialog, so closing by Esc, by an outside click or by a button all
        // resume the game.
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().ContinuePlayingAfterPause();
    }
}
