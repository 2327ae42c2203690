/*
 * Keeps the active set of three missions and the number of that set, creating sets through
 * MissionFactory and persisting both through SecurePlayerPrefs. Each Update asks every mission to
 * refresh and reports newly completed ones to the GameController. Once all are complete, it starts
 * a new tracking period and moves on to the next set.
 */
using System.Text;
using UnityEngine;

public class MissionController
{

    public const int GEMS_ON_SET_COMPLETE_AFTER_MAX = 10;

    private const string MISSION_CONTROLLER = "MC";

    private const string CURRENT_MISSION_SET = "CMS";
    private const string MISSIONS = "M";

    private MissionFactory missionFactory;
    private int currentMissionSet;
    /// <summary>
    /// Its length fixes how many missions make up a set and is also the stride used to pick factory
    /// indices.
    /// </summary>
    private Mission[] currentMissions = new Mission[3];
    private TrackingEngine te;
    private GameController gc;

    public MissionController(TrackingEngine te, GameController gc){
    	this.te = te;
        this.gc = gc;
		missionFactory = new MissionFactory(te);
        // With no saved entry, or a blank one, play starts at set 0. The constructor never saves,
        // so Save has to be called for progress to persist.
        if (!Load())
        {
            currentMissionSet = 0;
            generateMissionSet(currentMissionSet);
        }
    }

    public void Reset()
    {
        currentMissionSet = 0;
        generateMissionSet(currentMissionSet);
    }

    public int GetCurrentLevel()
    {
        // Set 0 is level 1; the level stops at 30 from set 29 onward, although sets keep
        // advancing.
        return Mathf.Min(1+currentMissionSet, 30);
    }

    public bool IsMaximumFactorReached()
    {
        return GetCurrentLevel() == 30;
    }

    private bool Load()
    {
        string missionControllerJson = SecurePlayerPrefs.GetString(MISSION_CONTROLLER);
        if (missionControllerJson != null && 0 < missionControllerJson.Trim().Length)
        {
            FromJson(SimpleJSON.JSON.Parse(missionControllerJson));
            return true;
        }
        return false;
    }

    public void Save()
    {
        SecurePlayerPrefs.SetString(MISSION_CONTROLLER, ToJson());
    }

    public string ToJson()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{\"").Append(CURRENT_MISSION_SET).Append("\":\"").Append(currentMissionSet).Append("\",\"");
        sb.Append(MISSIONS).Append("\":")
            .Append("[");
        for (int j = 0; j < currentMissions.Length; j++)
        {
            sb.Append(currentMissions[j].ToJson());
            if (j < currentMissions.Length - 1)
            {
                sb.Append(",");
            }
        }
        sb.Append("]}");

        return sb.ToString();
    }

    public void FromJson(SimpleJSON.JSONNode n)
    {
        currentMissionSet = n[CURRENT_MISSION_SET].AsInt;
        SimpleJSON.JSONArray missionArray = n[MISSIONS].AsArray;
        // The array takes the saved count, and that length then also drives generateMissionSet.
        currentMissions = new Mission[missionArray.Count];
        for (int j = 0; j < currentMissions.Length; j++)
        {
            currentMissions[j] = new Mission(te, missionArray[j]);
        }
    }

	private void generateMissionSet(int i){
        for (int j = 0; j < currentMissions.Length; j++)
        {
            // Set i asks for factory indices Length*i through Length*i+Length-1; with three
            // missions, set 4 gets 12, 13 and 14.
            currentMissions[j] = missionFactory.CreateMission(currentMissions.Length * i + j);
        }
	}

    public void Update()
    {
        bool missionSetCompleted = true;
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i].Update())
            {
                gc.MissionCompleted(i);
            }
            // Read after Update, so a mission completed on this very call already counts toward
            // the set.
            missionSetCompleted &= currentMissions[i].IsComplete;
        }

        if (missionSetCompleted)
        {
            // The period restart happens before the new set is built and before the GameController
            // is told.
            te.StartNewPeriod();
            generateMissionSet(++currentMissionSet);
            gc.MissionSetCompleted();
        }
    }

    public int GetCurrentMissionSet()
    {
        return currentMissionSet;
    }

    public Mission GetCurrentMission(int pos)
    {
        return currentMissions[pos];
    }

}
