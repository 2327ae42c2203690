/*
 * Tracks the daily challenge, which is collecting the letters of today's word in order. Its state
 * is the start date, end date, next letter index and a streak of challenge days. SaveAll stores
 * that state as JSON in SecurePlayerPrefs, and the constructor loads and normalizes it. During a
 * run, GenerateChar decides by distance when a letter spawns. CharCollected advances the index,
 * and when the word is finished it records the end date, raises the streak and notifies
 * GameController. Nothing persists until SaveAll is called.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class CharsConroller {
    private const string CHALLENGE_STARTED_TIME = "CST";
    private const string CHALLENGE_ENDED_TIME = "CET";
    private const string CHALLENGE_NEXT_CHAR = "CNC";
    private const string CHALLENGE_DAY = "CD";

    private const string DAILY_CHALLENGE = "DAILY_CHALLENGE";
    public DateTime challengeStartedTime;
    public DateTime challengeEndedTime;    
    public int challengeDay;    
    public int nextChar;    
    private float lastCharPos = 0f;
    private int charsCreated = 0;
    private GameController gc;
    
    public CharsConroller (GameController gc) {
        this.gc = gc;
        string json = SecurePlayerPrefs.GetString(DAILY_CHALLENGE);
        // With no stored data, both dates are set 100 days back, so the challenge counts as
        // neither started nor completed today.
        if (0 == json.Trim().Length) {
            challengeStartedTime = DateTime.Now.AddDays(-100);
            challengeEndedTime = DateTime.Now.AddDays(-100);
            nextChar = 0;
            challengeDay = 0;
        }
        else {
            JSONNode n = JSON.Parse(json);
            // Dates are stored as DateTime.ToBinary strings, and .Date drops the time of day.
            challengeStartedTime = DateTime.FromBinary(Convert.ToInt64(n[CHALLENGE_STARTED_TIME].Value)).Date;
            challengeEndedTime = DateTime.FromBinary(Convert.ToInt64(n[CHALLENGE_ENDED_TIME].Value)).Date;
            nextChar = n[CHALLENGE_NEXT_CHAR].AsInt;
            challengeDay = n[CHALLENGE_DAY].AsInt;
        }        
        DateTime dt = DateTime.Now.Date;
        TimeSpan ts = dt - challengeStartedTime;        
        // A challenge started today keeps its loaded progress.
        if (0 == ts.Days) {
            return;            
        }
        // If it ended yesterday (1 day), progress resets but the streak is kept. If it ended 2 or
        // more days ago, the streak drops to 0 as well. If it ended today (0 days), nothing
        // changes.
        ts = dt - challengeEndedTime;
        if (1 <= ts.Days) {            
            nextChar = 0;
            if (1 < ts.Days) {
                challengeDay = 0;
            }
        }
    }

    /// <summary>
    /// Uses the same defaults as the constructor's empty-data path. Nothing is stored until
    /// SaveAll.
    /// </summary>
    public void Reset() {
        challengeStartedTime = DateTime.Now.AddDays(-100);
        challengeEndedTime = DateTime.Now.AddDays(-100);
        nextChar = 0;
        challengeDay = 0;
    }

    public void SaveAll () {        
        // Dates are written as quoted strings and the counters as bare numbers, which matches how
        // the constructor parses them.
        string json = "{\"" + CHALLENGE_STARTED_TIME + "\":\"" + challengeStartedTime.ToBinary().ToString() +
                "\",\"" + CHALLENGE_ENDED_TIME + "\":\"" + challengeEndedTime.ToBinary().ToString() +
                "\",\"" + CHALLENGE_NEXT_CHAR + "\":" + nextChar +
                ",\"" + CHALLENGE_DAY + "\":" + challengeDay+
                "}";
        SecurePlayerPrefs.SetString(DAILY_CHALLENGE, json);
    }

    public void NewGame () {	
        lastCharPos = 0f;        
        charsCreated = 0;
    }

	/// <summary>
	/// The first letter of a word stamps the start date. Completion comes when nextChar reaches the
	/// word length; for a 5-letter word, the fifth call brings nextChar to 5.
	/// </summary>
	public void CharCollected() {
        if (0 == nextChar) {            
            challengeStartedTime = DateTime.Now.Date;
        }
		nextChar++;
        if (NextWord().Length == nextChar ) {            
            challengeEndedTime = DateTime.Now.Date;
            // The streak is capped at 5.
            challengeDay = Math.Min(5,challengeDay+1);
            gc.DailyChallengeCompleted();
        }
    }

    /// <summary>
    /// The distance since the last letter must reach 20 + 20 * charsCreated. So the first letter
    /// comes at 20, the next 40 later, then 60 after that.
    /// </summary>
    public bool GenerateChar(float distance) {
        if (IsDailyChallengeCompletedForToday()) {
            return false;
        }
        
        float d = DistanceForNextPos(nextChar);
            if (distance - lastCharPos >= d) {
                lastCharPos = distance;
                charsCreated++;
                return true;
            }
        return false;
    }

    private float DistanceForNextPos (int nextPos) {
        return 20 + charsCreated*20;
    }
    
    int lastDay = -1;
    string lastChars;
    /// <summary>
    /// The word is looked up once per day of the year and trimmed. The cached copy is reused until
    /// the day changes.
    /// </summary>
    public string NextWord() {        
        int today = DateTime.Now.DayOfYear;
        if (lastDay != today) {
            lastDay = today;
            lastChars = Texts.GetWordForDayOfYear(lastDay).Trim();
        }
        return lastChars;
    }

    /// <summary>
    /// If the challenge was started on an earlier date, the index restarts at 0 before use.
    /// Indexing requires nextChar to be less than the word length.
    /// </summary>
    public char GetNextChar () {        
        if (0 < (DateTime.Now.Date - challengeStartedTime).Days) {
            nextChar = 0;
        }
        return NextWord()[nextChar];
    }
    
    /// <summary>
    /// Completed today means the end date equals today's date.
    /// </summary>
    public bool IsDailyChallengeCompletedForToday () {
        TimeSpan ts = DateTime.Now.Date - challengeEndedTime;
        return 0 == ts.Days;
    }

    public int GetChallengeDay () {
        return challengeDay;
    }

    public int GetCharProgress() {
        return nextChar;
    }    
}
