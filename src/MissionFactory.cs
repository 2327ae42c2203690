/*
 * Maps a running mission index to a fixed mission definition. MissionController asks for index
 * 3*set+position, so each consecutive group of three cases below forms one set. Indices past 149
 * are folded back into 90 to 149, so after set 49 the last twenty sets repeat forever. Most cases
 * build a Mission directly, while three compute a beat-the-highscore target from the current
 * settings.
 */
using UnityEngine;

public class MissionFactory
{

    /// <summary>
    /// Handed to every Mission built here for its tracking and text lookups.
    /// </summary>
    private TrackingEngine te;

	public MissionFactory(TrackingEngine te){
		this.te = te;
	}

	public Mission CreateMission(int i){
        // A negative index is logged and treated as 0, which yields the first mission of set 0.
        if (i < 0)
        {
            Debug.Log("I SHOULDN'T BE SMALLER 0!!!");
            i = 0;
        }
        else if (i > 149)
        {
            // Folds into 90 to 149 with a period of 60, which is twenty sets of three: 150 maps to
            // 90, 151 to 91 and 200 to 140. Because 90 and 60 are both multiples of 3, a folded
            // index keeps its position within its set.
            int n = ((i-90) % 60) + 90;
            Debug.Log("i: " + i + " is too big, so transform it to: " + n);
            i = n;
        }

        switch (i)
        {

            // Set 0, level 1, covers indices 0 to 2. Each Mission takes the tracked item, the
            // single-run flag (true reads LastGame, false reads LastPeriod) and the target amount.
            case 0:
                return new Mission(TrackingEngine.TItems.COINS, false, 50, te);
            case 1:
                return new Mission(TrackingEngine.TItems.SCORE, true, 50, te);
            case 2:
                return new Mission(TrackingEngine.TItems.POWER_UP, false, 5, te);
            // Set 1, level 2, covers indices 3 to 5; from here on, every third case opens a new
            // set.
            case 3:
                return new Mission(TrackingEngine.TItems.COINS, true, 30, te);
            case 4:
                return new Mission(TrackingEngine.TItems.SCORE, false, 500, te);
            case 5:
                return new Mission(TrackingEngine.TItems.SHIELD, false, 5, te);
            // Set 2, level 3. DAILY_LETTER is worded with the Collect verb in Mission's text.
            case 6:
                return new Mission(TrackingEngine.TItems.DAILY_LETTER, false, 3, te);
            case 7:
                return new Mission(TrackingEngine.TItems.JUMP, true, 40, te);
            case 8:
                return new Mission(TrackingEngine.TItems.SPRINGS, true, 5, te);
            // Set 3, level 4, opens with a single daily challenge, counted over the period rather
            // than one run.
            case 9:
                return new Mission(TrackingEngine.TItems.DAILY_CHALLENGE, false, 1, te);
            case 10:
                return new Mission(TrackingEngine.TItems.SCORE, true, 500, te);
            case 11:
                return new Mission(TrackingEngine.TItems.SPRINGS, true, 10, te);
            case 12:
                return new Mission(TrackingEngine.TItems.COINS, false, 500, te);
            // Set 4, level 5. ENEMY is worded with the Kill verb.
            case 13:
                return new Mission(TrackingEngine.TItems.ENEMY, false, 15, te);
            case 14:
                return new Mission(TrackingEngine.TItems.SPRING, true, 5, te);
            // Set 5, level 6, brings the first purchase goal, worded with the Buy verb.
            case 15:
                return new Mission(TrackingEngine.TItems.BUY_HEAD_START, false, 1, te);
            case 16:
                return new Mission(TrackingEngine.TItems.BOMB, true, 5, te);
            case 17:
                return new Mission(TrackingEngine.TItems.SIDE_SPRING, true, 5, te);
            // Set 6, level 7, covers indices 18 to 20.
            case 18:
                return new Mission(TrackingEngine.TItems.USE_HEAD_START, false, 3, te);
            case 19:
                return new Mission(TrackingEngine.TItems.JUMP, true, 50, te);
            case 20:
                return new Mission(TrackingEngine.TItems.SCORE, true, 1000, te);
            // Set 7, level 8, holds three period goals, none of them tied to a single run.
            case 21:
                return new Mission(TrackingEngine.TItems.DAILY_CHALLENGE, false, 3, te);
            case 22:
                return new Mission(TrackingEngine.TItems.BUY_SCORE_BOOST, false, 2, te);
            case 23:
                return new Mission(TrackingEngine.TItems.BUY_HEAD_START, false, 2, te);
            // Set 8, level 9. CONTINUE with amount 1 in index 26 is the case that gets the
            // singular time word.
            case 24:
                return new Mission(TrackingEngine.TItems.SCORE, false, 5000, te);
            case 25:
                return new Mission(TrackingEngine.TItems.STATIC_ENEMY, true, 5, te);
            case 26:
                return new Mission(TrackingEngine.TItems.CONTINUE, false, 1, te);
            // Set 9, level 10, covers indices 27 to 29.
            case 27:
                return new Mission(TrackingEngine.TItems.GEMS, false, 3, te);
            case 28:
                return new Mission(TrackingEngine.TItems.SHIELD, true, 5, te);
            case 29:
                return new Mission(TrackingEngine.TItems.SPEND_COINS, false, 2500, te);
            // Set 10, level 11. An amount of 2 here takes the plural time word.
            case 30:
                return new Mission(TrackingEngine.TItems.CONTINUE, true, 2, te);
            case 31:
                return new Mission(TrackingEngine.TItems.USE_HEAD_START, false, 5, te);
            case 32:
                return new Mission(TrackingEngine.TItems.USE_SCORE_BOOST, false, 3, te);
            // Set 11, level 12, covers indices 33 to 35.
            case 33:
                return new Mission(TrackingEngine.TItems.JUMP, false, 1000, te);
            case 34:
                return new Mission(TrackingEngine.TItems.COINS, true, 200, te);
            case 35:
                return new Mission(TrackingEngine.TItems.DAILY_LETTER, true, 3, te);
            // Set 12, level 13. Index 37 is worded as killing enemies with a bomb.
            case 36:
                return new Mission(TrackingEngine.TItems.SPRING, true, 10, te);
            case 37:
                return new Mission(TrackingEngine.TItems.E_W_BOMB, false, 10, te);
            // The last mission of set 12 takes its target from the highscore at the moment the set
            // is built.
            case 38:
                return CreateBeatTheHighScoreMisson();
            case 39:
                return new Mission(TrackingEngine.TItems.SCORE, true, 2000, te);
            // Set 13, level 14, covers indices 39 to 41.
            case 40:
                return new Mission(TrackingEngine.TItems.GEMS, true, 3, te);
            case 41:
                return new Mission(TrackingEngine.TItems.SHIELD, false, 20, te);
            case 42:
                return new Mission(TrackingEngine.TItems.ENEMY, true, 20, te);
            // Set 14, level 15, covers indices 42 to 44.
            case 43:
                return new Mission(TrackingEngine.TItems.CONTINUE, true, 3, te);
            case 44:
                return new Mission(TrackingEngine.TItems.SPEND_GEMS, false, 15, te);
            case 45:
                return new Mission(TrackingEngine.TItems.BOMB, true, 10, te);
            // Set 15, level 16. Index 46 repeats the goal of index 21, as a separate Mission with
            // its own progress.
            case 46:
                return new Mission(TrackingEngine.TItems.DAILY_CHALLENGE, false, 3, te);
            case 47:
                return new Mission(TrackingEngine.TItems.BUY_HEAD_START, false, 5, te);
            case 48:
                return new Mission(TrackingEngine.TItems.SIDE_SPRING, true, 10, te);
            // Set 16, level 17, covers indices 48 to 50.
            case 49:
                return new Mission(TrackingEngine.TItems.E_W_SHIELD, false, 10, te);
            case 50:
                return new Mission(TrackingEngine.TItems.CONTINUE, true, 4, te);
            case 51:
                return new Mission(TrackingEngine.TItems.JUMP, true, 150, te);
            // Set 17, level 18. This entry repeats index 49 from the previous set; each is built
            // anew, so progress from set 16 does not carry over inside the Mission.
            case 52:
                return new Mission(TrackingEngine.TItems.E_W_SHIELD, false, 10, te);
            case 53:
                return new Mission(TrackingEngine.TItems.SPEND_COINS, false, 3500, te);
            case 54:
                return new Mission(TrackingEngine.TItems.SPRING, true, 15, te);
            // Set 18, level 19, covers indices 54 to 56.
            case 55:
                return new Mission(TrackingEngine.TItems.USE_HEAD_START, false, 5, te);
            case 56:
                return new Mission(TrackingEngine.TItems.GEMS, false, 15, te);
            case 57:
                return new Mission(TrackingEngine.TItems.COINS, false, 2500, te);
            case 58:
                return new Mission(TrackingEngine.TItems.ENEMY, true, 20, te);
            case 59:
                // Set 19, level 20, ends with the second beat-the-highscore mission.
                return CreateBeatTheHighScoreMisson();
            // Set 20, level 21, covers indices 60 to 62.
            case 60:
                return new Mission(TrackingEngine.TItems.SCORE, true, 5000, te);
            case 61:
                return new Mission(TrackingEngine.TItems.USE_SCORE_BOOST, false, 5, te);
            case 62:
                return new Mission(TrackingEngine.TItems.CONTINUE, false, 10, te);
            // Set 21, level 22, covers indices 63 to 65.
            case 63:
                return new Mission(TrackingEngine.TItems.E_W_BOMB, true, 15, te);
            case 64:
                return new Mission(TrackingEngine.TItems.E_W_SHIELD, true, 10, te);
            case 65:
                return new Mission(TrackingEngine.TItems.GEMS, true, 4, te);
            // Set 22, level 23, covers indices 66 to 68.
            case 66:
                return new Mission(TrackingEngine.TItems.JUMP, false, 2000, te);
            case 67:
                return new Mission(TrackingEngine.TItems.COINS, true, 500, te);
            case 68:
                return new Mission(TrackingEngine.TItems.SHIELD, true, 15, te);
            // Set 23, level 24, includes a period score goal of 50000 at index 70.
            case 69:
                return new Mission(TrackingEngine.TItems.SIDE_SPRING, true, 15, te);
            case 70:
                return new Mission(TrackingEngine.TItems.SCORE, false, 50000, te);
            case 71:
                return new Mission(TrackingEngine.TItems.SPEND_GEMS, false, 15, te);
            // Set 24, level 25, covers indices 72 to 74.
            case 72:
                return new Mission(TrackingEngine.TItems.STATIC_ENEMY, true, 15, te);
            case 73:
                return new Mission(TrackingEngine.TItems.JUMP, true, 200, te);
            case 74:
                return new Mission(TrackingEngine.TItems.CONTINUE, true, 4, te);
            // Set 25, level 26, places the third beat-the-highscore mission in its middle
            // position.
            case 75:
                return new Mission(TrackingEngine.TItems.POWER_UP, true, 30, te);
            case 76:
                return CreateBeatTheHighScoreMisson();
            case 77:
                return new Mission(TrackingEngine.TItems.SPEND_COINS, false, 5000, te);
            // Set 26, level 27, covers indices 78 to 80.
            case 78:
                return new Mission(TrackingEngine.TItems.SPRING, true, 20, te);
            case 79:
                return new Mission(TrackingEngine.TItems.E_W_SHIELD, false, 50, te);
            case 80:
                return new Mission(TrackingEngine.TItems.SHIELD, true, 20, te);
            // Set 27, level 28, covers indices 81 to 83.
            case 81:
                return new Mission(TrackingEngine.TItems.SCORE, true, 7000, te);
            case 82:
                return new Mission(TrackingEngine.TItems.GEMS, false, 20, te);
            case 83:
                return new Mission(TrackingEngine.TItems.USE_HEAD_START, false, 6, te);
            // Set 28, level 29. DAILY_CHALLENGE_IN_A_ROW uses its own text shape in Mission: the
            // item name comes first and there is no single-run suffix.
            case 84:
                return new Mission(TrackingEngine.TItems.DAILY_CHALLENGE_IN_A_ROW, false, 3, te);
            case 85:
                return new Mission(TrackingEngine.TItems.COINS, false, 7000, te);
            case 86:
                return new Mission(TrackingEngine.TItems.CONTINUE, false, 15, te);
            // Set 29 covers indices 87 to 89 and is the first at the level cap of 30; every later
            // set also reports level 30.
            case 87:
                return new Mission(TrackingEngine.TItems.BOMB, false, 50, te);
            case 88:
                return new Mission(TrackingEngine.TItems.JUMP, false, 5000, te);
            case 89:
                return new Mission(TrackingEngine.TItems.USE_SCORE_BOOST, false, 10, te);
            // Index 90 opens set 30 and the repeating block. Every index above 149 folds back into
            // this range, so cases 90 to 149 are reused forever.
            case 90:
                return new Mission(TrackingEngine.TItems.DAILY_LETTER, false, 15, te);
            case 91:
                return new Mission(TrackingEngine.TItems.GEMS, true, 5, te);
            case 92:
                return new Mission(TrackingEngine.TItems.SIDE_SPRING, false, 30, te);
            case 93:
                return new Mission(TrackingEngine.TItems.SCORE, true, 8000, te);
            case 94:
                return new Mission(TrackingEngine.TItems.SCORE, false, 80000, te);
            case 95:
                return new Mission(TrackingEngine.TItems.JUMP, false, 8000, te);
            // Set 32 covers indices 96 to 98.
            case 96:
                return new Mission(TrackingEngine.TItems.BOMB, true, 20, te);
            case 97:
                return new Mission(TrackingEngine.TItems.SHIELD, true, 20, te);
            case 98:
                return new Mission(TrackingEngine.TItems.SPRING, true, 20, te);
            case 99:
                return new Mission(TrackingEngine.TItems.ENEMY, false, 100, te);
            case 100:
                return new Mission(TrackingEngine.TItems.E_W_SHIELD, true, 15, te);
            // Set 33 covers indices 99 to 101.
            case 101:
                return new Mission(TrackingEngine.TItems.E_W_BOMB, true, 20, te);
            case 102:
                return new Mission(TrackingEngine.TItems.BUY_HEAD_START, false, 5, te);
            case 103:
                return new Mission(TrackingEngine.TItems.USE_HEAD_START, false, 5, te);
            case 104:
                return new Mission(TrackingEngine.TItems.JUMP, true, 250, te);
            case 105:
                return new Mission(TrackingEngine.TItems.SCORE, false, 90000, te);
            case 106:
                return new Mission(TrackingEngine.TItems.BUY_SCORE_BOOST, false, 5, te);
            case 107:
                return new Mission(TrackingEngine.TItems.USE_SCORE_BOOST, false, 5, te);
            case 108:
                return new Mission(TrackingEngine.TItems.DAILY_LETTER, false, 15, te);
            // Set 36. Index 109 raises the in-a-row goal to 4.
            case 109:
                return new Mission(TrackingEngine.TItems.DAILY_CHALLENGE_IN_A_ROW, false, 4, te);
            case 110:
                return new Mission(TrackingEngine.TItems.SPEND_GEMS, false, 20, te);
            case 111:
                return new Mission(TrackingEngine.TItems.SPEND_COINS, false, 10000, te);
            case 112:
                return new Mission(TrackingEngine.TItems.POWER_UP, true, 30, te);
            case 113:
                return new Mission(TrackingEngine.TItems.ENEMY, false, 100, te);
            case 114:
                return new Mission(TrackingEngine.TItems.BOMB, false, 50, te);
            case 115:
                return new Mission(TrackingEngine.TItems.SCORE, true, 9000, te);
            // Set 38 covers indices 114 to 116.
            case 116:
                return new Mission(TrackingEngine.TItems.CONTINUE, true, 4, te);
            case 117:
                return new Mission(TrackingEngine.TItems.COINS, false, 10000, te);
            case 118:
                return new Mission(TrackingEngine.TItems.COINS, true, 500, te);
            case 119:
                return new Mission(TrackingEngine.TItems.JUMP, false, 8000, te);
            case 120:
                return new Mission(TrackingEngine.TItems.SPEND_COINS, false, 5000, te);
            case 121:
                return new Mission(TrackingEngine.TItems.SPEND_GEMS, false, 20, te);
            // Set 40 covers indices 120 to 122.
            case 122:
                return new Mission(TrackingEngine.TItems.SPRING, false, 100, te);
            case 123:
                return new Mission(TrackingEngine.TItems.SIDE_SPRING, true, 20, te);
            case 124:
                return new Mission(TrackingEngine.TItems.E_W_SHIELD, false, 50, te);
            case 125:
                return new Mission(TrackingEngine.TItems.DAILY_LETTER, false, 15, te);
            case 126:
                return new Mission(TrackingEngine.TItems.ENEMY, true, 30, te);
            case 127:
                return new Mission(TrackingEngine.TItems.BOMB, false, 50, te);
            // Set 42 covers indices 126 to 128.
            case 128:
                return new Mission(TrackingEngine.TItems.SHIELD, false, 50, te);
            case 129:
                return new Mission(TrackingEngine.TItems.DAILY_CHALLENGE_IN_A_ROW, true, 3, te);
            case 130:
                return new Mission(TrackingEngine.TItems.GEMS, false, 25, te);
            case 131:
                return new Mission(TrackingEngine.TItems.CONTINUE, false, 20, te);
            case 132:
                return new Mission(TrackingEngine.TItems.SPRING, true, 20, te);
            case 133:
                return new Mission(TrackingEngine.TItems.SCORE, true, 8000, te);
            // Set 44 covers indices 132 to 134.
            case 134:
                return new Mission(TrackingEngine.TItems.SPEND_GEMS, false, 20, te);
            case 135:
                return new Mission(TrackingEngine.TItems.ENEMY, false, 100, te);
            case 136:
                return new Mission(TrackingEngine.TItems.BOMB, true, 20, te);
            case 137:
                return new Mission(TrackingEngine.TItems.COINS, false, 10000, te);
            case 138:
                return new Mission(TrackingEngine.TItems.BUY_HEAD_START, false, 5, te);
            case 139:
                return new Mission(TrackingEngine.TItems.BUY_SCORE_BOOST, false, 5, te);
            // Set 46 covers indices 138 to 140.
            case 140:
                return new Mission(TrackingEngine.TItems.SPEND_COINS, false, 5000, te);
            case 141:
                return new Mission(TrackingEngine.TItems.GEMS, true, 5, te);
            case 142:
                return new Mission(TrackingEngine.TItems.DAILY_CHALLENGE, false, 4, te);
            case 143:
                return new Mission(TrackingEngine.TItems.CONTINUE, true, 4, te);
            case 144:
                return new Mission(TrackingEngine.TItems.SIDE_SPRING, true, 20, te);
            case 145:
                return new Mission(TrackingEngine.TItems.SPRING, true, 20, te);
            // Set 48 covers indices 144 to 146.
            case 146:
                return new Mission(TrackingEngine.TItems.JUMP, true, 250, te);
            case 147:
                return new Mission(TrackingEngine.TItems.POWER_UP, false, 100, te);
            case 148:
                return new Mission(TrackingEngine.TItems.ENEMY, false, 150, te);
            // Set 49 ends the table. Index 150, the first of set 50, folds back to 90, so the next
            // set repeats set 30.
            case 149:
                return new Mission(TrackingEngine.TItems.SPEND_GEMS, false, 25, te);
            default:
                Debug.Log("ERROR!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! NO MISSION FOR i: " + i);
                return new Mission(TrackingEngine.TItems.JUMP, true, 1000000, te);
		}
	}

    /// <summary>
    /// Looks up the object tagged GameController on every call, so that object needs a
    /// GameController component in the scene. The target is one point above the stored highscore,
    /// counted within a single run: 1200 gives 1201. Mission saves Ammount, so a reloaded set keeps
    /// the target from when it was built.
    /// </summary>
    private Mission CreateBeatTheHighScoreMisson()
    {
        Settings s = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().Settings;
        Debug.Log("HS: " + s.Highscore);
        return new Mission(TrackingEngine.TItems.HIGHSCORE, true, s.Highscore + 1, te);
	}
}
