/*
 * Gathers the string tags and names used across the game as compile-time constants, so callers
 * share one spelling instead of repeating literals. Because they are const, each value is compiled
 * into the code that uses it rather than read at run time.
 */
using UnityEngine;

public class Tags
{
	/// <summary>
	/// Passed to GameObject.FindGameObjectWithTag by StoreItem and TrackingEngine to reach the
	/// object holding GameController and IAPController. It must therefore equal a tag defined in
	/// the Unity project and set on that object.
	/// </summary>
	public const string GAME_CONTROLLER = "GameController";
	public const string BOX = "BOX";
	public const string EMPTY_BOX = "EMPTY_BOX";
	public const string BOX_LINE = "BOX_LINE";
	public const string PLAYER = "Player";
	public const string SPRING = "SPRING";
	public const string STATIC_ENEMY = "STATIC_ENEMY";
	public const string STRAIGHT_LINE_ENEMY = "STRAIGHT_LINE_ENEMY";
	public const string H_LINE_ENEMY = "H_LINE_ENEMY";
	public const string GEM = "GEM";
	public const string COIN_1= "COIN_1";	
	public const string COIN_2 = "COIN_2";	
	public const string COIN_3 = "COIN_3";	
	public const string CHAR = "CHAR";
	public const string CHAR_STATIC = "CHAR_STATIC";
	public const string SHIELD = "SHIELD";
	public const string PUSH_LEFT = "PUSH_LEFT";
	public const string PUSH_RIGHT = "PUSH_RIGHT";
	public const string BOMB = "BOMB";
	public const string BOMB_EXPLOSION = "BOMB_EXPLOSION";
	public const string COLLECT_SPLASH_1 = "COLLECT_SPLASH_1";
	public const string COLLECT_SPLASH_2 = "COLLECT_SPLASH_2";
	public const string COLLECT_SPLASH_3 = "COLLECT_SPLASH_3";
	public const string ENEMY_DISINTEGRATE_ANIM = "ENEMY_DISINTEGRATE_ANIM";
	public const string ITEM_DISINTEGRATE_ANIM = "ITEM_DISINTEGRATE_ANIM";
	public const string DISINTEGRATE_BOX_1 = "DISINTEGRATE_BOX_1";
	public const string DISINTEGRATE_BOX_HOVER_1 = "DISINTEGRATE_BOX_HOVER_1";
	public const string DISINTEGRATE_BOX_2 = "DISINTEGRATE_BOX_2";
	public const string DISINTEGRATE_BOX_HOVER_2 = "DISINTEGRATE_BOX_HOVER_2";
	public const string DISINTEGRATE_BOX_3 = "DISINTEGRATE_BOX_3";
	public const string DISINTEGRATE_BOX_HOVER_3 = "DISINTEGRATE_BOX_HOVER_3";
	public const string DISINTEGRATE_BOX_4 = "DISINTEGRATE_BOX_4";
	public const string DISINTEGRATE_BOX_HOVER_4 = "DISINTEGRATE_BOX_HOVER_4";
	public const string DISINTEGRATE_BOX_5 = "DISINTEGRATE_BOX_5";
	public const string DISINTEGRATE_BOX_HOVER_5 = "DISINTEGRATE_BOX_HOVER_5";
	public const string BACKGROUND_ELEMENTS = "BACKGROUND_ELEMENTS";
	public const string DRAVODEX_ADS = "DRAVODEX_ADS";
}
