using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Localized strings loaded from Resources JSON at class initialization. The English texts are
/// loaded first so other languages can fall back to them per key.
/// </summary>
public class Texts {

	public enum LANGS { EN, DE, IT, RU, FR, ES };
	public static LANGS lang = LANGS.EN;

	private static Dictionary<string, string> texts = new Dictionary<string, string>();

    private static string[] words;

	static Texts() {

		// The detected language is not used, so lang is always EN and only the English files load.
		string langStr = DetectLang();
		lang = LANGS.EN;

        ReadTexts("texts_en");

        LoadWords("words_en");

		// A non-English language loads on top of English. Keys missing there keep their English
		// value.
		switch (lang) {
            case LANGS.EN:
			    break;
		    case LANGS.DE:
                ReadTexts("texts_de");
				LoadWords("words_de");
    			break;
		    case LANGS.IT:
                ReadTexts("texts_it");
				LoadWords("words_it");
			    break;
            case LANGS.RU:
                ReadTexts("texts_ru");
				LoadWords("words_ru");
                break;
		    case LANGS.FR:
                ReadTexts("texts_fr");
				LoadWords("words_fr");
        		break;
		    case LANGS.ES:
                ReadTexts("texts_es");
				LoadWords("words_es");
            	break;
		}
	}
		
	private static string DetectLang() {
		// The Android Java bridge works only on an Android player; elsewhere English is assumed.
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
		AndroidJavaObject locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
		AndroidJavaObject USlocale = cls_Locale.GetStatic<AndroidJavaObject>("US");
		// The language name is returned in English, such as "German", rather than as a locale
		// code.
		return locale.Call<string>("getDisplayLanguage",USlocale);
#else
		return "English";
#endif
	}

    private static void ReadTexts(string filename)
    {
        // This throws if the resource is missing, and an exception here breaks the whole Texts
        // class.
        TextAsset asset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
        JSONNode n = JSON.Parse(asset.text);

        // Only keys listed here are loaded. A new property needs its key added here as well, or
        // its getter throws KeyNotFoundException.
        ReadTextForKey("score", n);
        ReadTextForKey("highscore", n);
        ReadTextForKey("score_s", n);
        ReadTextForKey("highscore_s", n);
        ReadTextForKey("beat_the_highscore", n);
        ReadTextForKey("make_score", n);
        ReadTextForKey("coin", n);
        ReadTextForKey("coins", n);
        ReadTextForKey("gem", n);
        ReadTextForKey("gems", n);
        ReadTextForKey("daily_challenge", n);
        ReadTextForKey("daily_challenges", n);
        ReadTextForKey("daily_letter", n);
        ReadTextForKey("daily_letters", n);
        ReadTextForKey("score_boost", n);
        ReadTextForKey("score_boosts", n);
        ReadTextForKey("head_start", n);
        ReadTextForKey("head_starts", n);
        ReadTextForKey("up_spring", n);
        ReadTextForKey("up_springs", n);
        ReadTextForKey("spring", n);
        ReadTextForKey("springs", n);
        ReadTextForKey("side_spring", n);
        ReadTextForKey("side_springs", n);
        ReadTextForKey("shield", n);
        ReadTextForKey("shields", n);
        ReadTextForKey("bomb", n);
        ReadTextForKey("bombs", n);
        ReadTextForKey("power_up", n);
        ReadTextForKey("power_ups", n);
        ReadTextForKey("enemy", n);
        ReadTextForKey("enemies", n);
        ReadTextForKey("line_enemy", n);
        ReadTextForKey("line_enemies", n);
        ReadTextForKey("static_enemy", n);
        ReadTextForKey("static_enemies", n);
        ReadTextForKey("diagonal_enemy", n);
        ReadTextForKey("diagonal_enemies", n);
        ReadTextForKey("jump", n);
        ReadTextForKey("continue_the_game", n);
        ReadTextForKey("collect", n);
        ReadTextForKey("spend", n);
        ReadTextForKey("complete", n);
        ReadTextForKey("days_in_a_row", n);
        ReadTextForKey("use", n);
        ReadTextForKey("buy", n);
        ReadTextForKey("detonate", n);
        ReadTextForKey("pick_up", n);
        ReadTextForKey("kill", n);
        ReadTextForKey("time", n);
        ReadTextForKey("times", n);
        ReadTextForKey("points", n);
        ReadTextForKey("with", n);
        ReadTextForKey("left", n);
        ReadTextForKey("in_one_run", n);
        ReadTextForKey("dc_complete", n);
        ReadTextForKey("day", n);
        ReadTextForKey("today", n);
        ReadTextForKey("daily_challenge_title", n);
        ReadTextForKey("next_challenge_in", n);
        ReadTextForKey("come_back_and_win", n);
        ReadTextForKey("collect_letters", n);
        ReadTextForKey("time_title", n);
        ReadTextForKey("mission_title", n);
        ReadTextForKey("mission_reward_for", n);
        ReadTextForKey("score_multiplier", n);
        ReadTextForKey("mission_set", n);
        ReadTextForKey("reward_score", n);
        ReadTextForKey("mission_completed_progress", n);
        ReadTextForKey("mission_set_completed_progress", n);
        ReadTextForKey("score_booster_store", n);
        ReadTextForKey("head_start_store", n);
        ReadTextForKey("store", n);
        ReadTextForKey("remove_ads", n);
        ReadTextForKey("ads_removed", n);
        ReadTextForKey("info_title", n);
        ReadTextForKey("copyright", n);
        ReadTextForKey("graphics_by", n);
        ReadTextForKey("music_by", n);
        ReadTextForKey("sound_by", n);
        ReadTextForKey("continue_game_title", n);
        ReadTextForKey("continue_game_with_both", n);
        ReadTextForKey("continue_game_with_gems", n);
        ReadTextForKey("continue_game_with_video", n);
        ReadTextForKey("exit_dialog_title", n);
        ReadTextForKey("are_you_sure", n);
        ReadTextForKey("download_game_button", n);
        ReadTextForKey("exit_button", n);
        ReadTextForKey("tap_to_jump_left", n);
        ReadTextForKey("tap_to_jump_right", n);

		ReadTextForKey("cookie_consent_title", n);
		ReadTextForKey("cookie_consent_text", n);
		ReadTextForKey("cookie_consent_accept_and_close", n);
		ReadTextForKey("cookie_consent_more_info", n);
		ReadTextForKey("capital_g_gems", n);
		ReadTextForKey("house_ads_dialog_title", n);
    }

    private static void ReadTextForKey(string key, JSONNode n)
    {
        string s = n[key];
        // Absent keys leave any earlier value in place, which is what makes the English fallback
        // work.
        if (null != s)
        {
            texts[key] = s;
        }
    }

    public static string GetWordForDayOfYear(int dayOfYear)
    {
        // The day index wraps around the word list, so day 400 with 365 words gives word 35. This
        // needs words to have been loaded.
        return words[dayOfYear % words.Length];
    }

    private static void LoadWords(string filename)
    {
        TextAsset asset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
        // The file has one word per line. A trailing newline is trimmed so it does not produce an
        // empty last entry.
        string[] ws = asset.text.Trim().Split('\n');
        // A list with a single entry is rejected, and the previously loaded list (English) is
        // kept.
        if (ws.Length > 1)
        {
            words = ws;
        }
    }
	
	/// <summary>
	/// Each getter throws KeyNotFoundException if its key was absent from every loaded file.
	/// </summary>
	public static string Score {
		get { return texts["score"]; }
	}
	public static string Highscore {
		get { return texts["highscore"]; }
	}
	public static string ScoreLowerCase {
		get { return texts["score_s"]; }
	}
	public static string HighscoreLowerCase {
		get { return texts["highscore_s"]; }
	}
	public static string BeatTheHighscore {
		get { return texts["beat_the_highscore"]; }
	}

	public static string MakeScore {
		get { return texts["make_score"]; }
	}

	public static string Coin {
		get { return texts["coin"]; }
	}
	public static string Coins {
		get { return texts["coins"]; }
	}
	public static string Gem {
		get { return texts["gem"]; }
	}
	public static string Gems {
		get { return texts["gems"]; }
	}

	public static string DailyChallenge {
		get { return texts["daily_challenge"]; }
	}
	public static string DailyChallenges {
		get { return texts["daily_challenges"]; }
	}
	public static string DailyLetter {
		get { return texts["daily_letter"]; }
	}
	public static string DailyLetters {
		get { return texts["daily_letters"]; }
	}

	public static string ScoreBoost {
		get { return texts["score_boost"]; }
	}
	public static string ScoreBoosts {
		get { return texts["score_boosts"]; }
	}
	public static string HeadStart {
		get { return texts["head_start"]; }
	}
	public static string HeadStarts {
		get { return texts["head_starts"]; }
	}

	public static string UpSpring { 
		get { return texts["up_spring"];}
	}
    public static string UpSprings
    {
		get { return texts["up_springs"]; }
	}
	public static string Spring { 
		get { return texts["spring"];}
	}
    public static string Springs
    {
		get { return texts["springs"]; }
	}
	public static string SideSpring { 
		get { return texts["side_spring"];}
	}
    public static string SideSprings
    {
		get { return texts["side_springs"]; }
	}
	public static string Shield { 
		get { return texts["shield"];}
	}
    public static string Shields
    {
		get { return texts["shields"]; }
	}
	public static string Bomb { 
		get { return texts["bomb"];}
	}
    public static string Bombs
    {
		get { return texts["bombs"]; }
	}
	public static string PowerUp { 
		get { return texts["power_up"];}
	}
    public static string PowerUps
    {
		get { return texts["power_ups"]; }
	}

	public static string Enemy { 
		get { return texts["enemy"];}
	}
    public static string Enemies
    {
		get { return texts["enemies"]; }
	}
	public static string LineEnemy { 
		get { return texts["line_enemy"];}
	}
    public static string LineEnemies
    {
		get { return texts["line_enemies"]; }
	}
	public static string StaticEnemy { 
		get { return texts["static_enemy"];}
	}
    public static string StaticEnemies
    {
		get { return texts["static_enemies"]; }
	}
	public static string DiagonalEnemy { 
		get { return texts["diagonal_enemy"];}
	}
    public static string DiagonalEnemies
    {
		get { return texts["diagonal_enemies"]; }
	}

	public static string Jump { 
		get { return texts["jump"];}
	}

	public static string ContinueTheGame {
		get { return texts["continue_the_game"]; }
	}
	public static string Collect {
		get { return texts["collect"]; }
	}
	public static string Spend {
		get { return texts["spend"]; }
	}
	public static string Complete {
		get { return texts["complete"]; }
	}
	public static string DaysInARow {
		get { return texts["days_in_a_row"]; }
	}
	public static string Use {
		get { return texts["use"]; }
	}
	public static string Buy {
		get { return texts["buy"]; }
	}
	public static string Detonate {
		get { return texts["detonate"]; }
	}
	public static string PickUp {
		get { return texts["pick_up"]; }
	}
	public static string Kill {
		get { return texts["kill"]; }
	}
	public static string Time { 
		get { return texts["time"];}
	}
	public static string Times { 
		get { return texts["times"];}
	}
	public static string Points { 
		get { return texts["points"];}
	}
	public static string With { 
		get { return texts["with"];}
	}
	public static string Left { 
		get { return texts["left"];}
	}
	public static string InOneRun { 
		get { return texts["in_one_run"];}
	}
	public static string DCComplete { 
		get { return texts["dc_complete"];}
	}
	public static string Day {
		get { return texts["day"];}
	}
	public static string Today {
		get { return texts["today"];}
	}
	public static string DailyChallengeTitle {
		get { return texts["daily_challenge_title"];}
	}
	public static string NextChallengeIn {
		get { return texts["next_challenge_in"];}
	}
	public static string ComeBackAndWin {
		get { return texts["come_back_and_win"];}
	}
	public static string CollectLetters {
		get { return texts["collect_letters"];}
	}
	public static string TimeTitle {
		get { return texts["time_title"];}
	}
	public static string MissionTitle {
		get { return texts["mission_title"];}
	}
	public static string RewardFor {
		get { return texts["mission_reward_for"];}
	}
	public static string ScoreMultiplier {
		get { return texts["score_multiplier"];}
	}
	public static string MissionSet {
		get { return texts["mission_set"];}
	}
	public static string RewardScore {
		get { return texts["reward_score"];}
	}
	public static string MissionXCompleted {
		get { return texts["mission_completed_progress"];}
	}
    public static string MissionSetXCompleted
    {
        get { return texts["mission_set_completed_progress"]; }
    }
    public static string ScoreBoosterStore
    {
        get { return texts["score_booster_store"]; }
    }
    public static string HeadStartStore
    {
        get { return texts["head_start_store"]; }
    }
    public static string Store
    {
        get { return texts["store"]; }
    }
    public static string RemoveAdsStore
    {
        get { return texts["remove_ads"]; }
    }
    public static string AdsRemovedStore
    {
        get { return texts["ads_removed"]; }
    }

	public static string InfoTitle {
		get { return texts["info_title"];}
	}
	public static string Copyright {
		get { return texts["copyright"];}
	}
	public static string GraphicsBy {
		get { return texts["graphics_by"];}
	}
	public static string MusicBy {
		get { return texts["music_by"];}
	}
	public static string SoundBy {
		get { return texts["sound_by"];}
	}

	public static string ContinueGameTitle {
		get { return texts["continue_game_title"];}
	}
	public static string ContinueGameBoth {
		get { return texts["continue_game_with_both"];}
	}
	public static string ContinueGameGems {
		get { return texts["continue_game_with_gems"];}
	}
	public static string ContinueGameVideo {
		get { return texts["continue_game_with_video"];}
	}

	public static string ExitGameTitle {
		get { return texts["exit_dialog_title"];}
	}
	public static string AreYouSureToExit {
		get { return texts["are_you_sure"];}
	}
	public static string DownloadAGameButton {
		get { return texts["download_game_button"];}
	}
	public static string ExitGameButton {
		get { return texts["exit_button"];}
	}

	public static string TapToJumpLeftHint { 
		get { return texts["tap_to_jump_left"];}
	}
	public static string TapToJumpRightHint { 
		get { return texts["tap_to_jump_right"];}
	}

	public static string CookieConsentTitle {
		get { return texts["cookie_consent_title"];}
	}
	public static string CookieConsentText {
		get { return texts["cookie_consent_text"];}
	}
	public static string CookieConsentAccept {
		get { return texts["cookie_consent_accept_and_close"];}
	}
	public static string CookieConsentInfo {
		get { return texts["cookie_consent_more_info"];}
	}
	public static string CapitalGGems {
		get { return texts["capital_g_gems"];}
	}
	public static string HouseAdsDialogTitle {
		get { return texts["house_ads_dialog_title"];}
	}

}
