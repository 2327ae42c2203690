/*
 * Fills a mission dialog from the MissionController reached through the GameController-tagged
 * object. It sets title and reward labels, then the three current missions, each showing either
 * its number or a check mark depending on completion. When the maximum factor is reached, the
 * score reward is swapped for a gem reward. Init calls the base Init first and can run again to
 * refresh the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDialogController : GenericDialogController
{

	private MissionController mc;

    public GameObject[] missionNum;
    public GameObject[] missionCheck;
    public Text[] missionText;

    public Text missionTitleText;
    public Text rewardForText;
    public Text scoreMultiplierText;
    public Text missionSetText;
    public Text rewardText;
    
    public override void Init()
    {
        base.Init();

        // The controller is looked up once and cached, so later Init calls reuse it.
        if (null == mc)
        {
            mc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().GetMissionController();
        }

        // Only missionTitleText is checked; the other four labels are assumed to be assigned
        // whenever it is.
        if (null != missionTitleText)
        {
            missionTitleText.text = Texts.MissionTitle;
            rewardForText.text = Texts.RewardFor;
            missionSetText.text = Texts.MissionSet + " #" + (mc.GetCurrentMissionSet() + 1);
            scoreMultiplierText.text = Texts.ScoreMultiplier;
            // The multiplier is level plus one, capped at 30: level 0 shows x1, and level 29 or
            // higher shows x30.
            rewardText.text = "x" + (Mathf.Min(mc.GetCurrentLevel() + 1, 30)) + " " + Texts.RewardScore;
        }

        // The number and the check mark are mutually exclusive: a completed mission hides its
        // number and shows its check.
        missionNum[0].SetActive(!mc.GetCurrentMission(0).IsComplete);
        missionCheck[0].SetActive(mc.GetCurrentMission(0).IsComplete);
        missionText[0].text = mc.GetCurrentMission(0).GetI18NText();

        missionNum[1].SetActive(!mc.GetCurrentMission(1).IsComplete);
        missionCheck[1].SetActive(mc.GetCurrentMission(1).IsComplete);
        missionText[1].text = mc.GetCurrentMission(1).GetI18NText();

        missionNum[2].SetActive(!mc.GetCurrentMission(2).IsComplete);
        missionCheck[2].SetActive(mc.GetCurrentMission(2).IsComplete);
        missionText[2].text = mc.GetCurrentMission(2).GetI18NText();

		// The gem elements are optional. With gemsIcon unassigned neither branch runs, and the
		// score label keeps the value set above.
		if (mc.IsMaximumFactorReached() && null != gemsIcon)
		{
			gemsIcon.SetActive (true);
			scoreTextObj.SetActive (false);
			// The gem count label shows a fixed 10, not a value read from the controller.
			gemsCountText.text = 10 + "";
			scoreMultiplierText.text = Texts.CapitalGGems;
		} 
		else if (null != gemsIcon) 
		{
			gemsIcon.SetActive (false);
			scoreTextObj.SetActive (true);
		}

    }

	public GameObject gemsIcon;
	public GameObject scoreTextObj;
	public Text gemsCountText;
}
