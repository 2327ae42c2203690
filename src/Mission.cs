/*
 * Holds one mission goal: an item type to track, a target amount and whether the target must be
 * reached within a single run, plus progress and a completion flag. Update pulls the current count
 * from the TrackingEngine, caps it at the target and latches completion, and GameOver clears
 * single-run progress. ToJson and FromJson persist the state under short keys. The text helpers
 * assemble the displayed sentence from Texts entries and the engine's item names.
 */
using System;
using System.Text;
using UnityEngine;

public class Mission
{

    /// <summary>
    /// Supplies the tracked counts for Update and the localized item names for the text helpers.
    /// </summary>
    private TrackingEngine te;

    public Mission(TrackingEngine.TItems type, bool isInOneRun, int ammount, TrackingEngine te)
    {
        Type = type;
        IsInOneRun = isInOneRun;
        Ammount = ammount;
        this.te = te;
    }

    /// <summary>
    /// Restores a saved mission; te is stored first because Update and the text helpers both use it
    /// later.
    /// </summary>
    public Mission(TrackingEngine te, SimpleJSON.JSONNode n)
    {
        this.te = te;
        FromJson(n);
    }

    public TrackingEngine.TItems Type
    {
        get;
        private set;
    }

    public bool IsInOneRun
    {
        get;
        private set;
    }

    public int Ammount
    {
        get;
        private set;
    }

    public int Progress
    {
        get;
        private set;
    }

    public bool IsComplete
    {
        get;
        private set;
    }

    /// <summary>
    /// Short keys shared by ToJson and FromJson; renaming one breaks reading missions saved under
    /// the old key.
    /// </summary>
    private const string TYPE = "T";
    private const string IS_IN_ONE_RUN = "IOR";
    private const string AMMOUNT = "A";
    private const string PROGRESS = "P";
    private const string IS_COMPLETE = "IC";

    public string ToJson()
    {
        StringBuilder sb = new StringBuilder();
        // Every value, numbers and booleans included, is written as a JSON string, and the type is
        // written by its enum name. FromJson relies on SimpleJSON's AsInt and AsBool to read the
        // values back.
        sb.Append("{\"").Append(TYPE).Append("\":\"").Append(Type).Append("\",\"");
        sb.Append(IS_IN_ONE_RUN).Append("\":\"").Append(IsInOneRun.ToString().ToLowerInvariant()).Append("\",\"");
        sb.Append(AMMOUNT).Append("\":\"").Append(Ammount).Append("\",\"");
        sb.Append(IS_COMPLETE).Append("\":\"").Append(IsComplete.ToString().ToLowerInvariant()).Append("\",\"");
        // An unfinished single-run mission is saved with progress 0, matching FromJson and
        // GameOver: progress inside one run is never carried across a save.
        if (IsInOneRun && !IsComplete)
        {
            sb.Append(PROGRESS).Append("\":\"").Append(0).Append("\"}");
        }
        else
        {
            sb.Append(PROGRESS).Append("\":\"").Append(Progress).Append("\"}");
        }

        return sb.ToString();
    }

    public void FromJson(SimpleJSON.JSONNode n)
    {
        Type = TrackingEngine.FromString<TrackingEngine.TItems>(n[TYPE].Value);
        IsInOneRun = n[IS_IN_ONE_RUN].AsBool;
        Ammount = n[AMMOUNT].AsInt;
        IsComplete = n[IS_COMPLETE].AsBool;
        // Mirrors ToJson: an unfinished single-run mission restarts at 0 even if the stored value
        // is not 0.
        if (!IsComplete && IsInOneRun)
        {
            Progress = 0;
        }
        else
        {
            Progress = n[PROGRESS].AsInt;
        }
    }

    /// <summary>
    /// Returns true only on the call that completes the mission. Once IsComplete is set, later
    /// calls skip tracking and return false, so the caller hears about each completion once.
    /// </summary>
    public bool Update()
    {
        if (!IsComplete)
        {
            TrackItem ti = te.GetTrackedItem(Type);
            // Single-run missions read the item's LastGame count and others read LastPeriod.
            // Mathf.Min keeps progress at or below the target: 70 jumps against a target of 50
            // gives 50, which equals Ammount and completes the mission.
            Progress = Mathf.Min(IsInOneRun ? ti.LastGame : ti.LastPeriod, Ammount);
            if (Progress == Ammount)
            {
                IsComplete = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Completed missions and period missions keep their progress; only an unfinished single-run
    /// mission starts over.
    /// </summary>
    public void GameOver()
    {
        if (!IsComplete && IsInOneRun)
        {
            Progress = 0;
        }
    }

    public string GetI18NText()
    {
        // The remaining-count suffix is dropped once the mission is complete. An unfinished target
        // of 50 with progress 20 adds ". 30 " followed by Texts.Left.
        return GetMissionText() + (IsComplete ? string.Empty : ". " + GetMissionProgressText());
    }

    #region =======================TextGeneration==============================

    private string GetMissionText()
    {
        // Picks the sentence shape by item type. Types not listed fall to a generic form that
        // prints the raw enum name instead of a localized item name.
        switch (Type)
        {
            #region Collect
            case TrackingEngine.TItems.COINS:
            case TrackingEngine.TItems.GEMS:
            case TrackingEngine.TItems.DAILY_LETTER:
                return GenerateMissionTextWithVerb(Texts.Collect);
            #endregion
            #region Spend
            case TrackingEngine.TItems.SPEND_COINS:
            case TrackingEngine.TItems.SPEND_GEMS:
                return GenerateMissionTextWithVerb(Texts.Spend);
            #endregion
            #region Complete
            case TrackingEngine.TItems.DAILY_CHALLENGE:
                return GenerateMissionTextWithVerb(Texts.Complete);
            case TrackingEngine.TItems.DAILY_CHALLENGE_IN_A_ROW:
                return GetDailyChallengeInARowText();
            #endregion
            #region use
            case TrackingEngine.TItems.USE_SCORE_BOOST:
            case TrackingEngine.TItems.USE_HEAD_START:
            case TrackingEngine.TItems.SPRING:
            case TrackingEngine.TItems.SIDE_SPRING:
            case TrackingEngine.TItems.SPRINGS:
                return GenerateMissionTextWithVerb(Texts.Use);
            #endregion
            #region buy
            case TrackingEngine.TItems.BUY_SCORE_BOOST:
            case TrackingEngine.TItems.BUY_HEAD_START:
                return GenerateMissionTextWithVerb(Texts.Buy);
            #endregion
            #region pick up
            case TrackingEngine.TItems.SHIELD:
            case TrackingEngine.TItems.POWER_UP:
                return GenerateMissionTextWithVerb(Texts.PickUp);
            #endregion
            #region Special
            case TrackingEngine.TItems.BOMB:
                return GenerateMissionTextWithVerb(Texts.Detonate);
            case TrackingEngine.TItems.JUMP:
                return GetJumpCountText();
            case TrackingEngine.TItems.CONTINUE:
                return GenerateContinueTheGameText();
            case TrackingEngine.TItems.SCORE:
                return GenerateScoreText();
            case TrackingEngine.TItems.HIGHSCORE:
                return GenerateHighscoreText();
            case TrackingEngine.TItems.LINE_ENEMY:
            case TrackingEngine.TItems.DIAGONAL_ENEMY:
            case TrackingEngine.TItems.STATIC_ENEMY:
            case TrackingEngine.TItems.ENEMY:
                return GenerateMissionTextWithVerb(Texts.Kill);
            case TrackingEngine.TItems.E_W_BOMB:
            case TrackingEngine.TItems.LE_W_BOMB:
            case TrackingEngine.TItems.DE_W_BOMB:
            case TrackingEngine.TItems.SE_W_BOMB:
                return GenerateKillEnemyMissionTextWithWeapon(Texts.Bomb);
            case TrackingEngine.TItems.E_W_SHIELD:
            case TrackingEngine.TItems.LE_W_SHIELD:
            case TrackingEngine.TItems.DE_W_SHIELD:
            case TrackingEngine.TItems.SE_W_SHIELD:
                return GenerateKillEnemyMissionTextWithWeapon(Texts.Shield);
            #endregion
            default:
                return Texts.Collect + " " + Ammount + " " + Type + GetInOneRunText();
        }
    }

    private string GenerateScoreText()
    {
        return Texts.MakeScore + " " + Ammount + " " + Texts.Points + GetInOneRunText();
    }

    private string GenerateHighscoreText()
    {
        return Texts.BeatTheHighscore;
    }

    private string GenerateContinueTheGameText()
    {
        // Only an amount of exactly 1 takes the singular word.
        return Texts.ContinueTheGame + " " + Ammount + " " + (Ammount == 1 ? Texts.Time : Texts.Times) + GetInOneRunText();
    }

    private string GetDailyChallengeInARowText()
    {
        // Unlike the other shapes, the item name comes before the amount, and no single-run suffix
        // is added even when IsInOneRun is set.
        return Texts.Complete + " " + te.GetI18nStringForTItem(Type, Ammount) + " " + Ammount + " " + Texts.DaysInARow;
    }

    private string GetJumpCountText()
    {
        return Texts.Jump + " " + Ammount + " " + Texts.Times + GetInOneRunText();
    }

    private string GetInOneRunText()
    {
        // The leading space lets every caller append the result directly after its last word.
        return IsInOneRun ? " " + Texts.InOneRun : string.Empty;
    }

    private string GenerateMissionTextWithVerb(string verb)
    {
        return verb + " " + Ammount + " " + te.GetI18nStringForTItem(Type, Ammount) + GetInOneRunText();
    }

    private string GenerateKillEnemyMissionTextWithWeapon(string weapon)
    {
        return Texts.Kill + " " + Ammount + " " + te.GetI18nStringForTItem(Type, Ammount) + " " + Texts.With + " " + weapon + GetInOneRunText();
    }

    public string GetMissionProgressText()
    {
        return (Ammount - Progress) + " " + Texts.Left;
    }

    #endregion
}
