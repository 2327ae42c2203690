/*
 * Keeps statistics per game event, each with an all-time total, a current-game count and a
 * current-period count, and reports selected events to the analytics controller. Every TItems
 * value gets a TrackItem at construction. Saved data is then loaded from SecurePlayerPrefs and the
 * per-game counters are cleared. Gameplay methods bump one or more items through UpdateTI. NewGame
 * clears per-game counters, StartNewPeriod also clears per-period ones, and GameOver or Save
 * writes everything back as JSON keyed by enum name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using SimpleJSON;

/// <summary>
/// Three counters for one tracked event; the engine decides which of them each event changes.
/// </summary>
public class TrackItem
{
	/// <summary>
	/// Short JSON keys for the three counters, shared by ToJson and FromJson.
	/// </summary>
	public const string TOTAL 		= "T";
	public const string LAST_GAME 	= "LG";
	public const string LAST_PERIOD = "LP";
	
	public TrackItem ()
	{
	}

	public int Total {
		get;
		set;
	}
	
	public int LastGame {
		get;
		set;
	}
	
	public int LastPeriod {
		get;
		set;
	}

	public string ToJson()
	{
		StringBuilder sb = new StringBuilder();
		// Numbers are written as quoted strings, for example {"T":"5","LG":"2","LP":"3"}, and
		// FromJson reads them back with AsInt.
		sb.Append("{\"").Append(TOTAL).Append("\":\"").Append(Total).Append("\",\"");
		sb.Append(LAST_GAME).Append("\":\"").Append(LastGame).Append("\",\"");
		sb.Append(LAST_PERIOD).Append("\":\"").Append(LastPeriod).Append("\"}");

		return sb.ToString();
	}

	public void FromJson(JSONNode n)
	{
		Total = n[TOTAL].AsInt;
		LastGame = n[LAST_GAME].AsInt;
		LastPeriod = n[LAST_PERIOD].AsInt;
	}
}

public class TrackingEngine
{
	/// <summary>
	/// Key under which the whole tracking JSON is stored in SecurePlayerPrefs.
	/// </summary>
	public const string TRACKING			= "TRACKING";
	public const string PERIOD_STARTED_TIME = "PST";

	private GameController		gc;
	private AnalyticsController ac;

	/// <summary>
	/// Filled with one TrackItem per TItems value by CreateTrackedItems before Load, so indexing
	/// with any enum value finds an entry.
	/// </summary>
	Dictionary<TItems, TrackItem> trackedItems = new Dictionary<TItems, TrackItem> ();

	public DateTime periodStartedTime = DateTime.UtcNow;
	 /// <summary>
	 /// Each value gets its own TrackItem and a JSON entry named after it, so renaming a value
	 /// leaves its saved counters unread.
	 /// </summary>
	 public enum TItems
	{
		COINS,
		GEMS,
		SPEND_COINS,
		SPEND_GEMS,
		DAILY_CHALLENGE,
		DAILY_CHALLENGE_IN_A_ROW,
		DAILY_LETTER,
		USE_SCORE_BOOST,
		USE_HEAD_START,
		BUY_SCORE_BOOST,
		BUY_HEAD_START,
		SPRING,
		SIDE_SPRING,
		SPRINGS,
		SHIELD,
		BOMB,
		POWER_UP,
		JUMP,
		CONTINUE,
		SCORE,
		HIGHSCORE,
		LINE_ENEMY,
		DIAGONAL_ENEMY,
		STATIC_ENEMY,
		ENEMY,
		E_W_BOMB,
		E_W_SHIELD,
		LE_W_BOMB,
		LE_W_SHIELD,
		DE_W_BOMB,
		DE_W_SHIELD,
		SE_W_BOMB,
		SE_W_SHIELD,
		NEW_GAME
	}

	/// <summary>
	/// Items must exist before Load fills them. Load uses neither gc nor ac, which are only looked
	/// up afterwards.
	/// </summary>
	public TrackingEngine()
	{
		CreateTrackedItems ();
		Load ();

		gc = GameObject.FindGameObjectWithTag (Tags.GAME_CONTROLLER).GetComponent<GameController> ();
		ac = gc.analytics;
	}

	/// <summary>
	/// Returns singular text when count is 1 and plural otherwise, with variants of one object
	/// sharing a text. SCORE and HIGHSCORE ignore count. CONTINUE, JUMP and NEW_GAME have no case
	/// and fall back to the enum name.
	/// </summary>
	public string GetI18nStringForTItem(TItems item, int count = 1)
	{
		switch (item) {
		case TItems.COINS 						: return count == 1 ? Texts.Coin : Texts.Coins;
		case TItems.SPEND_COINS 				: return count == 1 ? Texts.Coin : Texts.Coins;
		case TItems.GEMS 						: return count == 1 ? Texts.Gem : Texts.Gems;
		case TItems.SPEND_GEMS 					: return count == 1 ? Texts.Gem : Texts.Gems;
		case TItems.DAILY_CHALLENGE 			: return count == 1 ? Texts.DailyChallenge : Texts.DailyChallenges;
		case TItems.DAILY_CHALLENGE_IN_A_ROW 	: return count == 1 ? Texts.DailyChallenge : Texts.DailyChallenges;
		case TItems.DAILY_LETTER 				: return count == 1 ? Texts.DailyLetter : Texts.DailyLetters;
		case TItems.SCORE 						: return Texts.ScoreLowerCase;
		case TItems.HIGHSCORE 					: return Texts.HighscoreLowerCase;
		case TItems.USE_SCORE_BOOST 			: return count == 1 ? Texts.ScoreBoost : Texts.ScoreBoosts;
		case TItems.USE_HEAD_START 				: return count == 1 ? Texts.HeadStart : Texts.HeadStarts;
		case TItems.BUY_SCORE_BOOST 			: return count == 1 ? Texts.ScoreBoost : Texts.ScoreBoosts;
		case TItems.BUY_HEAD_START 				: return count == 1 ? Texts.HeadStart : Texts.HeadStarts;
		case TItems.SPRING 						: return count == 1 ? Texts.UpSpring : Texts.UpSprings;
		case TItems.SPRINGS 					: return count == 1 ? Texts.Spring : Texts.Springs;
		case TItems.SIDE_SPRING 				: return count == 1 ? Texts.SideSpring : Texts.SideSprings;
		case TItems.POWER_UP 					: return count == 1 ? Texts.PowerUp : Texts.PowerUps;
		case TItems.BOMB 						: return count == 1 ? Texts.Bomb : Texts.Bombs;
		case TItems.SHIELD 						: return count == 1 ? Texts.Shield : Texts.Shields;
		case TItems.ENEMY						: return count == 1 ? Texts.Enemy : Texts.Enemies;
		case TItems.E_W_BOMB					: return count == 1 ? Texts.Enemy : Texts.Enemies;
		case TItems.E_W_SHIELD					: return count == 1 ? Texts.Enemy : Texts.Enemies;
		case TItems.LINE_ENEMY					: return count == 1 ? Texts.LineEnemy : Texts.LineEnemies;
		case TItems.LE_W_BOMB					: return count == 1 ? Texts.LineEnemy : Texts.LineEnemies;
		case TItems.LE_W_SHIELD					: return count == 1 ? Texts.LineEnemy : Texts.LineEnemies;
		case TItems.STATIC_ENEMY				: return count == 1 ? Texts.StaticEnemy : Texts.StaticEnemies;
		case TItems.SE_W_BOMB					: return count == 1 ? Texts.StaticEnemy : Texts.StaticEnemies;
		case TItems.SE_W_SHIELD					: return count == 1 ? Texts.StaticEnemy : Texts.StaticEnemies;
		case TItems.DIAGONAL_ENEMY				: return count == 1 ? Texts.DiagonalEnemy : Texts.DiagonalEnemies;
		case TItems.DE_W_BOMB					: return count == 1 ? Texts.DiagonalEnemy : Texts.DiagonalEnemies;
		case TItems.DE_W_SHIELD					: return count == 1 ? Texts.DiagonalEnemy : Texts.DiagonalEnemies;
		}

		return item.ToString();
	}

	/// <summary>
	/// Matches a string against the enum names ignoring case, so "coins" gives TItems.COINS, and
	/// throws ArgumentException when nothing matches.
	/// </summary>
	public static T FromString<T>(string str) where T : struct
	{
		T[] values = GetEnumValues<T>();
		foreach(T t in values)
		{
			if(t.ToString().ToLowerInvariant().Equals(str.ToLowerInvariant()))
				return t;
		}
		throw new ArgumentException("FromString<T> can not find an enum valur for the string: " + str, "T");
	}
	
	/// <summary>
	/// Checked at run time because the struct constraint alone also admits non-enum value types.
	/// </summary>
	public static T[] GetEnumValues<T>() where T : struct
	{
		if (!typeof(T).IsEnum)
			throw new ArgumentException("GetValues<T> can only be called for types derived from System.Enum", "T");
		return (T[])Enum.GetValues(typeof(T));
	}

	/// <summary>
	/// Returns the live object, so changes made through it alter the stored counters.
	/// </summary>
	public TrackItem GetTrackedItem(TItems item)
	{
		return trackedItems [item];
	}

	public void ContinueGame()
	{
		UpdateTI (TItems.CONTINUE);
		// Logs the continue count of the current game, read after the increment.
		ac.LogEvent ("Game", "Continue", "Continue Current Game", trackedItems [TItems.CONTINUE].LastGame);
	}
	
	/// <summary>
	/// Score also goes into HIGHSCORE's per-game counter, while that item's Total and LastPeriod
	/// are kept as maxima by UpdateHighScore.
	/// </summary>
	public void ScoreProgress(int ammount)
	{
		UpdateTI (TItems.SCORE, ammount);
		TrackItem hs = trackedItems [TItems.HIGHSCORE];
		hs.LastGame += ammount;
	}

	public void CoinsSpend(int ammount)
	{
		UpdateTI (TItems.SPEND_COINS, ammount);
		ac.LogEvent ("Store", "SpendCoins", "Spend coins in store", ammount);
	}

	public void GemsSpend(int ammount)
	{
		UpdateTI (TItems.SPEND_GEMS, ammount);
		ac.LogEvent ("Game", "SpendGems", "Spend gems in game", ammount);
	}

	/// <summary>
	/// num 0 only clears the streak kept in LastPeriod. Otherwise num 1 restarts the streak at 1
	/// and larger values add one. For example, calls with 1, 2, 3 leave LastPeriod at 3 and Total
	/// at 3, with LastGame set to 1.
	/// </summary>
	public void DailyChallengeCompleted(int num)
	{
		TrackItem c = trackedItems [TItems.DAILY_CHALLENGE_IN_A_ROW];
 		if (num == 0) 
		{
			c.LastPeriod = 0;
			return;
		}

		c.Total ++;
		c.LastGame = 1;
		c.LastPeriod = num == 1 ? 1 : c.LastPeriod + 1;
		UpdateTI (TItems.DAILY_CHALLENGE);
		ac.LogEvent ("Daily Challenge", "Complete_" + num, "Daily challenge completed", num);
	}
	
	public void DaillyLetterCollected()
	{
		UpdateTI (TItems.DAILY_LETTER);
		ac.LogEvent ("Daily Challenge", "Letter Collected", "Letter for daily challenge collected", gc.GetCharsController ().GetCharProgress ());
	}

	public void ScoreBoostUsed()
	{
		UpdateTI (TItems.USE_SCORE_BOOST);
		ac.LogEvent ("Game", "UseSB", "Score booster used", trackedItems [TItems.USE_SCORE_BOOST].Total);
	}
	
	public void HeadStartUsed()
	{
		UpdateTI (TItems.USE_HEAD_START);
		ac.LogEvent ("Game", "UseHS", "Head start used", trackedItems [TItems.USE_HEAD_START].Total);
	}

	public void ScoreBoostsBought(int ammount = 1)
	{
		UpdateTI (TItems.BUY_SCORE_BOOST, ammount);
		// The coins counted as spent come from StoreItem's score booster price, 750, so the store
		// and the statistics read one value.
		UpdateTI (TItems.SPEND_COINS, StoreItem.GetStoreItem (StoreItem.StoreItemType.ScoreBooster, gc.GetCurrencyController ()).Price.Ammount);
		ac.LogEvent ("Store", "BuySB", "Score booster bought", trackedItems [TItems.BUY_SCORE_BOOST].Total);
	}
	
	public void HeadStartBought(int ammount = 1)
	{
		UpdateTI (TItems.BUY_HEAD_START, ammount);
		UpdateTI (TItems.SPEND_COINS, StoreItem.GetStoreItem (StoreItem.StoreItemType.HeadStart, gc.GetCurrencyController ()).Price.Ammount);
		ac.LogEvent ("Store", "BuyHS", "Head start bought", trackedItems [TItems.BUY_HEAD_START].Total);
	}

	/// <summary>
	/// Each kill method bumps four items: all enemies, the enemy kind, the kind with that weapon,
	/// and all enemies killed by that weapon.
	/// </summary>
	public void DiagonalEnemyKilledWithABomb()
	{
		UpdateTI (TItems.ENEMY);
		UpdateTI (TItems.DIAGONAL_ENEMY);
		UpdateTI (TItems.DE_W_BOMB);
		UpdateTI (TItems.E_W_BOMB);
	}

	public void DiagonalEnemyKilledWithAShield()
	{
		UpdateTI (TItems.ENEMY);
		UpdateTI (TItems.DIAGONAL_ENEMY);
		UpdateTI (TItems.DE_W_SHIELD);
		UpdateTI (TItems.E_W_SHIELD);
	}

	public void StaticEnemyKilledWithAShield()
	{
		UpdateTI (TItems.ENEMY);
		UpdateTI (TItems.STATIC_ENEMY);
		UpdateTI (TItems.SE_W_SHIELD);
		UpdateTI (TItems.E_W_SHIELD);
	}

	public void StaticEnemyKilledWithABomb()
	{
		UpdateTI (TItems.ENEMY);
		UpdateTI (TItems.STATIC_ENEMY);
		UpdateTI (TItems.SE_W_BOMB);
		UpdateTI (TItems.E_W_BOMB);
	}

	public void LineEnemyKilledWithAShield()
	{
		UpdateTI (TItems.ENEMY);
		UpdateTI (TItems.LINE_ENEMY);
		UpdateTI (TItems.LE_W_SHIELD);
		UpdateTI (TItems.E_W_SHIELD);
	}
	
	public void LineEnemyKilledWithABomb()
	{
		UpdateTI (TItems.ENEMY);
		UpdateTI (TItems.LINE_ENEMY);
		UpdateTI (TItems.LE_W_BOMB);
		UpdateTI (TItems.E_W_BOMB);
	}

	public void CoinsCollected(int ammount)
	{
		UpdateTI (TItems.COINS, ammount);
	}

	public void GemCollected(int ammount = 1)
	{
		UpdateTI (TItems.GEMS, ammount);
		ac.LogEvent ("Game", "GemColleted", "Gem collected in game", 1);
	}
	
	public void Jump()
	{
		UpdateTI (TItems.JUMP);
	}

	/// <summary>
	/// Bombs and shields both count toward POWER_UP as well.
	/// </summary>
	public void BombCollected()
	{
		UpdateTI (TItems.BOMB);
		UpdateTI (TItems.POWER_UP);
		ac.LogEvent ("Game", "Bomb", "Bomb detonated", 1);
	}

	/// <summary>
	/// SPRINGS counts up springs and side springs together.
	/// </summary>
	public void JumpWithSpring()
	{
		UpdateTI (TItems.SPRING);
		UpdateTI (TItems.SPRINGS);
	}

	public void ShieldCollected()
	{
		UpdateTI (TItems.SHIELD);
		UpdateTI (TItems.POWER_UP);
		ac.LogEvent ("Game", "Shield", "Shield activated", 1);
	}

	public void PushSideSpring()
	{
		UpdateTI (TItems.SIDE_SPRING);
		UpdateTI (TItems.SPRINGS);
	}

	/// <summary>
	/// Clears every counter and restarts the period; nothing is stored until Save or GameOver.
	/// </summary>
	public void Reset()
	{
		periodStartedTime = DateTime.UtcNow;

		foreach (KeyValuePair<TItems, TrackItem> ti in trackedItems) 
		{
			ResetTrackingInfo(ti.Key);
		}
	}

	private void ResetTrackingInfo(TItems tin)
	{
		TrackItem ti = trackedItems [tin];
		ti.Total = 0;
		ti.LastGame = 0;
		ti.LastPeriod = 0;
	}

	/// <summary>
	/// Keeps Total as the all-time best and LastPeriod as the period's best, logging only a new
	/// all-time best. For example, with Total 500 and LastPeriod 300, a score of 420 raises only
	/// LastPeriod.
	/// </summary>
	public void UpdateHighScore(int ammount)
	{
		TrackItem hs = trackedItems [TItems.HIGHSCORE];
		if (hs.Total < ammount) {
			hs.Total = ammount;
			ac.LogEvent ("Game", "NewHS", "New High Score", ammount);
		}

		if (hs.LastPeriod < ammount)
		{
			hs.LastPeriod = ammount;
		}
	}

	/// <summary>
	/// Adds the amount to all three counters together; the default of 1 serves single events.
	/// </summary>
	private void UpdateTI(TItems tin, int ammount = 1)
	{
		TrackItem ti = trackedItems [tin];
		ti.Total += ammount;
		ti.LastGame += ammount;
		ti.LastPeriod += ammount;
	}

	private void Load()
	{
		string tracking = SecurePlayerPrefs.GetString (TRACKING);
		
		// A zero-length stored string is skipped, leaving counters at 0. LastGame values loaded
		// from the previous session are then cleared by ResetOnNewGame.
		if (0 < tracking.Length)
		{
			FromJson(tracking);
		}

		ResetOnNewGame ();
	}

	private void CreateTrackedItems()
	{
		periodStartedTime = DateTime.UtcNow;
		TItems[] tis = GetEnumValues<TItems>();
		for(int i = 0; i < tis.Length; i++)
		{
			TrackItem ti = new TrackItem();
			trackedItems.Add(tis[i], ti);
		}
	}

	public string ToJson()
	{
		StringBuilder sb = new StringBuilder();
		int l = trackedItems.Count;
		sb.Append("{");
		// The period start is stored as the long from DateTime.ToBinary, quoted as a string.
		sb.Append("\"").Append(PERIOD_STARTED_TIME).Append("\":").Append("\"").Append(periodStartedTime.ToBinary().ToString()).Append("\",");
		foreach(KeyValuePair<TItems, TrackItem> ti in trackedItems)
		{
			sb.Append("\"").Append(ti.Key.ToString()).Append("\":").Append(ti.Value.ToJson());
			
			// l counts down so that every entry except the last is followed by a comma.
			if(0 < --l)
			{
				sb.Append(",");
			}
		}
		sb.Append("}");
		
		return sb.ToString ();
	}

	public void FromJson(string json)
	{
		JSONNode n = JSON.Parse(json);

		// .Date drops the time of day, so a reloaded period starts at midnight of its saved day.
		periodStartedTime = DateTime.FromBinary (Convert.ToInt64 (n [PERIOD_STARTED_TIME].Value)).Date;

		TItems[] tis = GetEnumValues<TItems>();
		for(int i = 0; i < tis.Length; i++)
		{
			JSONNode tin = n[tis[i].ToString()];
			// Items the saved JSON lacks are skipped and keep their current counters.
			if(null != tin)
			{
				TrackItem ti = trackedItems[tis[i]];
				ti.FromJson(tin);
			}
		}
	}

	/// <summary>
	/// Clears per-game counters before counting the game itself, so NEW_GAME.LastGame ends at 1
	/// while Total and LastPeriod keep counting games.
	/// </summary>
	public void NewGame()
	{
		ResetOnNewGame ();
		UpdateTI (TItems.NEW_GAME);
	}

	private void ResetOnNewGame()
	{
		foreach (TrackItem ti in trackedItems.Values) 
		{
			ti.LastGame = 0;
		}
	}

	public void GameOver()
	{
		// Saving comes before logging, so the stored data already includes the finished game.
		Save ();
		ac.LogEvent ("Game", "Over", "Game Over", 0);
	}

	public void StartNewPeriod()
	{
		periodStartedTime = DateTime.UtcNow;
		// NewGame runs before LastPeriod is cleared, so the NEW_GAME increment it makes is wiped
		// from LastPeriod too, leaving it at 0.
		NewGame ();

		foreach (TrackItem ti in trackedItems.Values) 
		{
			ti.LastPeriod = 0;
		}
	}

	/// <summary>
	/// Stores the JSON from ToJson under the TRACKING key, replacing the previous value.
	/// </summary>
	public void Save()
	{
		SecurePlayerPrefs.SetString (TRACKING, ToJson ());
	}
}
