/*
 * Plays a queue of in-game banners: collected daily challenge letters, challenge completion, and
 * completed missions and mission sets. MissionCompleted, MissionSetCompleted and ShowDCProgress
 * only enqueue items. Update takes one item at a time while the state is Waiting, shows its panel
 * and starts Move. Move slides the panel in and out, then resets the state and clears the panel,
 * so banners never overlap.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Collections;

public class DCProgressChars : MonoBehaviour
{
    private enum ProgressState
    {
        InProgress,
        Waiting
    }

    /// <summary>
    /// Pause after a banner slides back, before the next item may start.
    /// </summary>
    private float TIME_IN_BETWEEN = 1.0f;
    /// <summary>
    /// InProgress from dequeue until ResetState runs at the end of Move.
    /// </summary>
    private ProgressState state = ProgressState.Waiting;
    /// <summary>
    /// Horizontal spacing between letter tiles, in local units.
    /// </summary>
    private float dx = 0.8f;

    private GameController gc;
    private CharsConroller cc;
    private AudioManager am;

    /// <summary>
    /// Tiles taken from the cache for the current word; null when no word is shown.
    /// </summary>
    private CharController[] chars;
    private string dcword;

    public GameObject completed;
    public GameObject missionCompleted;
    public GameObject missionSetCompleted;
    public GameObject[] daysCompleted;
    public Text dcCompletedText;

    public Text dcDay1NumText;
    public Text dcDay2NumText;
    public Text dcDay3NumText;
    public Text dcDay4NumText;
    public Text dcDay5NumText;
    public Text missionCompletedText;
    public Text missionSetAwardText;
    public Text missionSetCompletedText;

    public GameObject missionSetGemsObject;
    public GameObject missionSetFactorTextObject;
    public Text missionSetGemCountText;

    private Queue<ProgressItem> queue = new Queue<ProgressItem> ();

    public void Start()
    {
        // The enqueue and show methods rely on gc, cc and am being set here.
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        cc = gc.GetCharsController();
        am = GameObject.FindGameObjectWithTag("GameController").GetComponent<AudioManager>();

        dcCompletedText.text = Texts.DCComplete;

        dcDay1NumText.text = GameController.DC_REWARDS[0].ToString();
        dcDay2NumText.text = GameController.DC_REWARDS[1].ToString();
        dcDay3NumText.text = GameController.DC_REWARDS[2].ToString();
        dcDay4NumText.text = GameController.DC_REWARDS[3].ToString();
        dcDay5NumText.text = GameController.DC_REWARDS[4].ToString();
    }

    public void Update()
    {
        if (state == ProgressState.Waiting && 0 < queue.Count)
        {
            state = ProgressState.InProgress;
            ProgressItem pi = queue.Dequeue();
            switch (pi.Type)
            {
                case ProgressItem.ProgressItemType.DC_LETTER_COLLECTED:
                    ShowLetterCollected();
                    break;
                case ProgressItem.ProgressItemType.DC_COMPLETED:
                    ShowDailyChallengeCompleted();
                    break;
                case ProgressItem.ProgressItemType.MISSION_COMPLETED:
                    ShowMissionCompleted(pi);
                    break;
                case ProgressItem.ProgressItemType.MISSION_SET_COMPLETED:
                    ShowMissionSetCompleted(pi);
                    break;
            }
        }
    }

    private void ClearOldProgressItem()
    {
        if (null != chars)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                // Tiles go back to the cache, and chars is nulled so the next letter item builds
                // its tiles anew.
                gc.GetCache().PutObject(chars[i].gameObject);
            }
            chars = null;
        }

        completed.SetActive(false);
        missionCompleted.SetActive(false);
        missionSetCompleted.SetActive(false);
    }

    private void ShowLetterCollected()
    {
        string word = cc.NextWord();

        if (null == chars)
        {
            dcword = word;
            // This local array shadows the field; the field is reached through this.chars.
            char[] chars = word.ToCharArray();
            print ("next word: " + new string (chars));
            this.chars = new CharController[chars.Length];

            // Tiles are centred on the origin: with 5 letters and dx 0.8, x starts at -1.6 and
            // steps up to 1.6.
            float x = -(chars.Length * dx) / 2.0f + dx / 2.0f;
            for (int i = 0; i < this.chars.Length; i++)
            {
                this.chars[i] = gc.GetCache().GetObject("CHAR_STATIC").GetComponent<CharController>();
                this.chars[i].SetChar(chars[i]);
                this.chars[i].transform.parent = transform;
                this.chars[i].transform.localPosition = new Vector3(x, 0.0f, 0.0f);
                x += dx;
            }
        }

        for (int i = 0; i < chars.Length; i++)
        {
            // Letters whose index is below the progress count are lit, so progress 2 lights the
            // first two.
            chars[i].IsActiv = i < cc.GetCharProgress();
        }

        StartCoroutine(Move());
    }

    private void ShowDailyChallengeCompleted()
    {
        completed.SetActive(true);
        for (int i = 0; i < daysCompleted.Length; i++)
        {
            // Only the entry at challengeDay - 1 shows, so challengeDay 3 shows index 2.
            daysCompleted[i].SetActive(i == (cc.challengeDay - 1)) ;
        }
        am.PlayDailyChallengeCompleted();

        StartCoroutine(Move());
    }

    private void ShowMissionCompleted(ProgressItem pi)
    {
        missionCompletedText.text = pi.Data;
        missionCompleted.SetActive(true);
        am.PlayMissionCompleted();
        
        StartCoroutine(Move());
    }

    private void ShowMissionSetCompleted(ProgressItem pi)
    {
        // A set completed at the maximum factor (x30, from set 30 on) paid a fixed 10 gems, shown
        // instead of the multiplier text. The mission controller has already moved to the next set.
        if (30 <= gc.GetMissionController().GetCurrentMissionSet())
        {
            missionSetFactorTextObject.SetActive(false);
            missionSetGemsObject.SetActive(true);
            missionSetGemCountText.text = MissionController.GEMS_ON_SET_COMPLETE_AFTER_MAX.ToString();
        }
        else
        {
            missionSetFactorTextObject.SetActive(true);
            missionSetGemsObject.SetActive(false);
        }
        missionSetAwardText.text = pi.Data;
        missionSetCompletedText.text = pi.Data2;
        missionSetCompleted.SetActive(true);
        am.PlayMissionSetCompleted();

        StartCoroutine(Move());
    }

    public void MissionCompleted(int num)
    {
        Mission m = gc.GetMissionController().GetCurrentMission(num);
        // num is zero-based, so mission 0 is announced as mission 1; the mission's own text
        // follows.
        queue.Enqueue(new ProgressItem(ProgressItem.ProgressItemType.MISSION_COMPLETED, string.Format(Texts.MissionXCompleted, num + 1) + " " + (m.GetI18NText()), null));
    }

    public void MissionSetCompleted()
    {
        MissionController mc = gc.GetMissionController();
        // Data holds the award, shown as x plus the current level; Data2 holds the set title.
        string award = "x" + mc.GetCurrentLevel();
        string text = string.Format(Texts.MissionSetXCompleted, mc.GetCurrentMissionSet());
        queue.Enqueue(new ProgressItem(ProgressItem.ProgressItemType.MISSION_SET_COMPLETED, award, text));
    }

    public void ShowDCProgress()
    {
        queue.Enqueue(new ProgressItem(ProgressItem.ProgressItemType.DC_LETTER_COLLECTED, null, null));
        // The completion banner is queued after the letter banner, so it plays once the letter
        // banner finishes.
        if (cc.IsDailyChallengeCompletedForToday())
        {
            queue.Enqueue(new ProgressItem(ProgressItem.ProgressItemType.DC_COMPLETED, null, null));
        }
    }

    /// <summary>
    /// Each banner takes about 4.5 s: 0.25 s sliding down to y -1.2, 3 s shown, 0.25 s sliding
    /// back, then TIME_IN_BETWEEN (1 s) before ResetState.
    /// </summary>
    IEnumerator Move() {
        Vector3 pointA = transform.localPosition;
        Vector3 pointB = new Vector3(pointA.x, -1.2f, pointA.z);

        yield return StartCoroutine(MoveObject (transform, pointA, pointB, 1.0f / 4));
        yield return StartCoroutine(WaitForAWhile(3.0f));
        yield return StartCoroutine(MoveObject (transform, pointB, pointA, 1.0f / 4));
        yield return StartCoroutine(WaitForAWhile(TIME_IN_BETWEEN));
        yield return StartCoroutine(ResetState());
    }

    IEnumerator WaitForAWhile(float time)
    {
        yield return new WaitForSeconds(time);
    }

    IEnumerator ResetState()
    {
        // Waiting is set before the panel is cleared; Update can start the next item on a later
        // frame.
        state = ProgressState.Waiting;
        ClearOldProgressItem();
        yield return null;
    }

    IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time) {
        float i= 0.0f;
        float rate= 1.0f/time;
        // i may pass 1 on the last frame; Vector3.Lerp clamps it, so the object ends exactly at
        // endPos.
        while(i < 1.0f){
            i += Time.deltaTime * rate;
            thisTransform.localPosition = Vector3.Lerp(startPos, endPos, i);
            yield return null;
        }
    }
}
