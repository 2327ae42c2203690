/*
 * Loads every tile layout from the levels TextAsset in Resources when the class is first used. The
 * JSON is an array of tiles, each an array of strings. Each string becomes one char row in
 * t[tile][line], and its characters are the cell codes declared as constants here.
 */
using UnityEngine;
using SimpleJSON;

public class Tiles 
{
	public const char EMPTY 	= 			'-';
	public const char BOX 	= 				'B';
	public const char SPRING 	= 			'S';
	public const char PUSH_LEFT = 			'<';
	public const char PUSH_RIGHT = 			'>';
	public const char STATIC_ENEMY = 		'C';
	public const char LEFT_LINE_ENEMY = 	'L';
	public const char RIGHT_LINE_ENEMY = 	'N';
	public const char LEFT_H_ENEMY = 		'H';
	public const char RIGHT_H_ENEMY = 		'Z';
	public const char ABUNDANT_COLLECTABLES = 'A';
	public const char RARE_COLLECTABLES = 	'R';
	public const char MIXED_COLLECTABLES = 	'M';
	public const char BOMB 	= 				'O';
	public const char SHIELD 	= 			'D';

	public static char[][][] t;

	static Tiles()
	{
		ReadData ();
	}


	private static void ReadData()
	{
		JSONArray jsonLevels = JSON.Parse (((TextAsset)Resources.Load ("levels", typeof(TextAsset))).text).AsArray;
		t	= new char[jsonLevels.Count][][];
		
		for (int i = 0; i < jsonLevels.Count; i++) 
		{
			JSONArray jsonLevel = jsonLevels[i].AsArray;
			t[i] = new char[jsonLevel.Count][];
			
			for (int j = 0; j < jsonLevel.Count; j++) 
			{
				t[i][j] = jsonLevel[j].Value.ToCharArray();
			}
		}
	}
}
