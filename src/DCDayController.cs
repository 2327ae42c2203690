/*
 * Renders one slot of the five-slot daily challenge row, where index 4 stands for day 5 and
 * beyond. It marks today's slot and completed days and shows the slot's reward.
 */
using UnityEngine;
using UnityEngine.UI;


public class DCDayController : MonoBehaviour 
{
    public GameObject todayBG;
    public GameObject notDodayBG;
    public Text dayText;
    public GameObject check;
    public Text ammountText;

    public void Init(CharsConroller cc, int day)
    {
        bool today = false;
        bool completed = false;
        
        // For example, with GetChallengeDay() at 2 and today's challenge done, slot 1 is Today and
        // slots 0 and 1 are checked. If it is not done, slot 2 is Today and slots 0 and 1 are
        // checked.
        if (cc.IsDailyChallengeCompletedForToday())
        {
            today = cc.GetChallengeDay()-1 == day || (day == 4 && 4 < cc.GetChallengeDay());
            completed = day < cc.GetChallengeDay();
        }
        else
        {
            today = cc.GetChallengeDay() == day || (day == 4 && 4 <= cc.GetChallengeDay());
            if (day < 4)
            {
                completed = day < cc.GetChallengeDay();
            }
            else
            {
                completed = day == 4 && 4 <= cc.GetChallengeDay() && cc.IsDailyChallengeCompletedForToday();
            }
        }

        if (today)
        {
            dayText.text = Texts.Today;
        }
        else
        {
            dayText.text = Texts.Day + (day == 4 ? " 5+" : " " + (day + 1));
        }

        todayBG.SetActive(today);
        notDodayBG.SetActive(!today);
        check.SetActive(completed);

        ammountText.text = GameController.DC_REWARDS[day].ToString();
    }
}
