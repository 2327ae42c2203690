/*
 * Appends level tiles to the lines controller, picking each one at random with harder tile groups
 * favored as the position rises. GenerateRandomTile maps the position to a range and draws a level
 * group from that range's probability row. It then picks a tile id inside the group's slice of
 * Tiles.t, avoiding recently used ids. Each tile's lines are added last to first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileEngine{

	private const int MIN_CYCLIC_REPEAT = 15;
	
	/// <summary>
	/// Exclusive upper bounds of tile-id slices per group. Group 0 is ids 1-5 and group 1 is ids
	/// 6-19. The last group runs from 40 to Tiles.t.Length, ignoring its own entry. Id 0 is reached
	/// only through GenerateInitialTile.
	/// </summary>
	private int[] levelGroups = {6, 20, 30, 40, 1000000};

	/// <summary>
	/// Position thresholds: below 20 is range 0, 20-34 is range 1, and so on. Positions past the
	/// last bound also fall into the last range.
	/// </summary>
	private int[] ranges = {  20, 	35,		50, 	80,  130, 1000000};

	/// <summary>
	/// One row per range and one column per level group, each row summing to 1 for the cumulative
	/// draw. The counts must match: six rows for ranges and five columns for levelGroups.
	/// </summary>
	private float[][] rangeProbs = {new float[]{1.0f, 	0, 		0, 0, 0}, 
									new float[]{0.4f,	0.5f, 	0.1f, 	0, 0},
									new float[]{0.1f, 0.4f, 0.4f, 0.1f, 0},
									new float[]{0,	0.3f, 	0.3f, 	0.3f, 0.1f},
									new float[]{0, 0.2f, 0.2f, 0.3f, 0.3f},
									new float[]{0, 0.1f, 	0.15f, 	0.35f, 	0.4f}
									};

	private List<int> lastTiles = new List<int> ();

	public TileEngine (LinesController lc, Cache cache, GameController gc)
	{
		this.lc = lc;
		this.cache = cache;
		this.gc = gc;
	}

	public void GenerateInitialTile()
	{
		GenerateTile (0);
	}

	public void GenerateRandomTile(int diffToTop)
	{
		int currentpos = gc.GetCurrentJumpPos () + diffToTop;
		int 	range = SelectRange (currentpos);
		int levelGroup = SelectLevelGroupForRange (range);
		int		 tile = 0;

		if (levelGroup == 0) 
		{
			tile = GenerateRandomTileIdForRange (1, levelGroups[0], Mathf.Min (MIN_CYCLIC_REPEAT, levelGroups[0] - 3));
		}
		else if(levelGroups.Length - 1 == levelGroup) 
		{
			tile = GenerateRandomTileIdForRange (levelGroups[levelGroup - 1], Tiles.t.Length, Mathf.Min (MIN_CYCLIC_REPEAT, Tiles.t.Length - levelGroups [levelGroup - 1] - 2));
		}
		else 
		{
			tile = GenerateRandomTileIdForRange (levelGroups[levelGroup - 1], levelGroups[levelGroup], Mathf.Min (MIN_CYCLIC_REPEAT, levelGroups [levelGroup] - levelGroups [levelGroup - 1] - 2));
		}
		GenerateTile (tile);
	}

	private int GenerateRandomTileIdForRange(int start, int end, int minCyclicRepeat)
	{
		int	tile = UnityEngine.Random.Range (start, end);
		int i = 0;
		while (lastTiles.Contains (tile)) 
		{
			tile = UnityEngine.Random.Range (start, end);
			if (i++ > 50)
			{
				Debug.Log("can't find a tile! start: " + start + "  end: " + end + "  minCyclicRepeat: " + minCyclicRepeat );
				break;
			}
		}
		lastTiles.Add (tile);
		// Keeps only the newest minCyclicRepeat ids. For group 0 that is min(15, 6-3) = 3, so an
		// id can repeat after three other picks.
		while (minCyclicRepeat < lastTiles.Count) {
			lastTiles.RemoveAt(0);
		}
		return tile;
	}

	private int SelectLevelGroupForRange(int range)
	{
		float prob = UnityEngine.Random.value;
		
		float current = 0;

		for(int i = 0; i < rangeProbs[range].Length; i++)
		{
			current += rangeProbs[range][i];

			if(prob < current)
			{
				return i;
			}
		}
		
		Debug.Log("ERROR CHOOSING LEVEL GROUP! LEVEL GROUPS AND PROBABILITIES DOESN'T MATCH!");
		return rangeProbs[range].Length - 1;
	}

	private int SelectRange(int topLineAt)
	{
		for(int i = 0; i < ranges.Length; i++)
		{
			if(topLineAt < ranges[i])
				return i;
		}

		return ranges.Length - 1;
	}

	private void GenerateTile(int ti)
	{
		for(int i = Tiles.t[ti].Length - 1; 0 <= i; i--)
		{
			lc.AddNewLine(Tiles.t[ti][i]);
		}
	}

	LinesController lc;
	Cache cache;
	GameController gc;
}
