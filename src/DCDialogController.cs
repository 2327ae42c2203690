/*
 * Fills the daily challenge dialog. If today's challenge is done it shows the waiting panel;
 * otherwise it shows the current word with the collected letters lit. It also sets the next reward
 * marker and the five day slots. Init caches the chars controller on first use and runs the four
 * setup steps. Update then redraws the countdown to local midnight every frame, into one of two
 * labels depending on completion.
 */
using UnityEngine;
using UnityEngine.UI;


public class DCDialogController : GenericDialogController 
{
    private CharsConroller cc;

    public Text dailyChallengeTitle;
    public Text nextChallengeIn;
    public Text comeBackAndWin;
    public Text collectLetters;
    public Text time;
    public GameObject currentDC;
    public GameObject nextDC;
    public GameObject panel5;
    public GameObject panel6;
    public Text timeLeft;
    public Text timeToNextChallenge;

    /// <summary>
    /// Letter slots for the two word panels; odd-length words use chars5 and even-length ones use
    /// chars6.
    /// </summary>
    public CharController[] chars5 = new CharController[5];
    public CharController[] chars6 = new CharController[6];

    public GameObject[] nextChallenge = new GameObject[5];

    public DCDayController[] days = new DCDayController[5];

    public override void Init()
    {
        base.Init();

        if (cc == null)
        {
            cc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().GetCharsController();
        }

        InitTexts();
        InitCurrentDC();
        InitNextChallenge();
        InitDays();
    }

    private void InitTexts()
    {
        dailyChallengeTitle.text = Texts.DailyChallengeTitle;
        nextChallengeIn.text = Texts.NextChallengeIn;
        comeBackAndWin.text = Texts.ComeBackAndWin;
        collectLetters.text = Texts.CollectLetters;
        time.text = Texts.TimeTitle;
    }

    private void InitCurrentDC()
    {
        if (cc.IsDailyChallengeCompletedForToday())
        {
            currentDC.SetActive(false);
            nextDC.SetActive(true);
        }
        else
        {
            currentDC.SetActive(true);
            nextDC.SetActive(false);

            string word = cc.NextWord();
            char[] chars = word.ToCharArray();
            // Even lengths (4 or 6) use panel6 and odd lengths (3 or 5) use panel5, so the shorter
            // word of each pair sits centred in the middle slots.
            bool is5 = 0 == word.Length % 2;

            panel5.SetActive(!is5);
            panel6.SetActive(is5);

            // A slot is lit when its letter's index is below progress: a 3-letter word with
            // progress 2 lights slots 1 and 2 and leaves slot 3 dim. Lengths other than 3 to 6
            // leave the slots unchanged.
            int progress = cc.GetCharProgress();
            switch (word.Length)
            {
                // Three letters go in middle slots 1 to 3, with the outer slots hidden.
                case 3:
                    chars5[0].gameObject.SetActive(false);
                    chars5[4].gameObject.SetActive(false);

                    chars5[1].IsActiv = 0 < progress;
                    chars5[1].SetChar(chars[0]);
                    chars5[2].IsActiv = 1 < progress;
                    chars5[2].SetChar(chars[1]);
                    chars5[3].IsActiv = 2 < progress;
                    chars5[3].SetChar(chars[2]);
                    break;
                case 4:
                    chars6[0].gameObject.SetActive(false);
                    chars6[5].gameObject.SetActive(false);

                    chars6[1].IsActiv = 0 < progress;
                    chars6[1].SetChar(chars[0]);
                    chars6[2].IsActiv = 1 < progress;
                    chars6[2].SetChar(chars[1]);
                    chars6[3].IsActiv = 2 < progress;
                    chars6[3].SetChar(chars[2]);
                    chars6[4].IsActiv = 3 < progress;
                    chars6[4].SetChar(chars[3]);
                    break;
                case 5:
                    chars5[0].gameObject.SetActive(true);
                    chars5[4].gameObject.SetActive(true);

                    chars5[0].IsActiv = 0 < progress;
                    chars5[0].SetChar(chars[0]);
                    chars5[1].IsActiv = 1 < progress;
                    chars5[1].SetChar(chars[1]);
                    chars5[2].IsActiv = 2 < progress;
                    chars5[2].SetChar(chars[2]);
                    chars5[3].IsActiv = 3 < progress;
                    chars5[3].SetChar(chars[3]);
                    chars5[4].IsActiv = 4 < progress;
                    chars5[4].SetChar(chars[4]);
                    break;
                case 6:
                    chars6[0].gameObject.SetActive(true);
                    chars6[5].gameObject.SetActive(true);

                    chars6[0].IsActiv = 0 < progress;
                    chars6[0].SetChar(chars[0]);
                    chars6[1].IsActiv = 1 < progress;
                    chars6[1].SetChar(chars[1]);
                    chars6[2].IsActiv = 2 < progress;
                    chars6[2].SetChar(chars[2]);
                    chars6[3].IsActiv = 3 < progress;
                    chars6[3].SetChar(chars[3]);
                    chars6[4].IsActiv = 4 < progress;
                    chars6[4].SetChar(chars[4]);
                    chars6[5].IsActiv = 5 < progress;
                    chars6[5].SetChar(chars[5]);
                    break;
            }
        }
    }

    private void InitNextChallenge()
    {
        if (cc.IsDailyChallengeCompletedForToday())
        {
            // The marker at index min(4, challengeDay) is shown, so day 6 or later still marks the
            // last entry.
            for (int i = 0; i < nextChallenge.Length; i++)
            {
                nextChallenge[i].SetActive(i == Mathf.Min(4, cc.challengeDay));
            }
        }
        else
        {
            for (int i = 0; i < nextChallenge.Length; i++)
            {
                nextChallenge[i].SetActive(i == Mathf.Min(4, cc.challengeDay));
            }
        }
    }

    private void InitDays()
    {
        // The row is set up only when its first slot is assigned; each slot receives its index, 0
        // to 4.
        if (null != days[0])
        {
            for (int i = 0; i < days.Length; i++)
            {
                days[i].Init(cc, i);
            }
        }
    }

    /// <summary>
    /// Runs each frame so the countdown ticks while the dialog is open.
    /// </summary>
    public void Update()
    {
        UpdateTimeLeft();
    }

    private void UpdateTimeLeft()
    {
        // This local variable shadows the field, hence this.timeLeft; once today's challenge is
        // done the text goes to the next-challenge label instead.
        Text timeLeft = cc.IsDailyChallengeCompletedForToday() ? timeToNextChallenge : this.timeLeft;

        System.DateTime now = System.DateTime.Now;
        // Midnight of the next local day; the difference is under 24 hours, so Hours is 0 to 23.
        System.DateTime tommorow = now.AddDays (1).Date;
        System.TimeSpan difference = tommorow - now;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int hours = difference.Hours;
        // Each part is zero-padded to two digits: at 22:15:30 the label reads 01:44:30.
        if (10 > hours)
        {
            sb.Append('0');
        }
        sb.Append(hours);
        sb.Append(':');
        int minutes = difference.Minutes;
        if (10 > minutes)
        {
            sb.Append('0');
        }
        sb.Append(minutes);
        sb.Append(':');
        int seconds = difference.Seconds;
        if (10 > seconds)
        {
            sb.Append('0');
        }
        sb.Append(seconds);

        timeLeft.text = sb.ToString();
    }
}
