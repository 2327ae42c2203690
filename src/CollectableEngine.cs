/*
 * Decides, for each generated line, whether to place a letter, a gem or a coin tier. Line
 * positions come from CalcLinePos, which combines the GameController's jump position, line count
 * and local player position. Letters and gems are spaced by minimum line gaps, remembered in
 * fields that NewGame resets to -1. A line that holds a letter gets no gem. Coin chances depend on
 * distance bands.
 */
using UnityEngine;

public class CollectableEngine {
    private GameController gc;
    private int lastCoinsLine;
    private int lastGemsLine;
    private int lastCharLine;
    CharsConroller cc;
    /// <summary>
    /// These are the band upper bounds. c1prob[i] and c2prob[i] apply while the position is below
    /// cprobl[i].
    /// </summary>
    int[] cprobl = { 20, 40, 70, 100, 160, 210, 250, 300, 300000 };
    float[] c1prob = { 1, 0.95f, 0.9f, 0.7f, 0.5f, 0.3f, 0.1f, 0, 0 };
    float[] c2prob = { 0, 0.05f, 0.1f, 0.3f, 0.3f, 0.4f, 0.5f, 0.3f, 0 };

    public CollectableEngine(GameController gc, CharsConroller cc) {
        this.gc = gc;
        this.cc = cc;        
    }

    public void NewGame () {
        lastCharLine = -1;
        lastCoinsLine = -1;
        lastGemsLine = -1;
    }

    public bool GenerateCharForLine () {        
        if (cc.IsDailyChallengeCompletedForToday ()) {
            return false;
        }        
        int lp = CalcLinePos ();
        
        // Asking again for the same line returns true, so the letter stays placed there.
        if (lastCharLine == lp) {
            return true;
        }

        if ((lastCharLine == -1 && lp - lastCharLine >= 30)
            || (100 > lastCharLine && lp - lastCharLine >= 50)
            || lp - lastCharLine >= 70) {
            lastCharLine = lp;            
            return true;
        }

        return false;
    }
    
    public bool GenerateGemForLine () {
        int lp = CalcLinePos ();        
        if (lastCharLine == lp) {
            return false;
        }
        if ((lastGemsLine == -1 && (lp - lastGemsLine) >= 20)
            || (70 > lastGemsLine && (lp - lastGemsLine) >= 35)
            || (lp - lastGemsLine) >= 55) {
            lastGemsLine = lp;
            return UnityEngine.Random.value < 0.7f;
        }

        return false;
    }

    public bool GenerateCoin1ForLine() {
        lastCoinsLine = CalcLinePos();
        for (int i = 0; i < cprobl.Length; i++) {
            if (lastCoinsLine < cprobl[i]) {
                return (UnityEngine.Random.value < c1prob[i]);
            }
        }
        return UnityEngine.Random.value < c1prob[c1prob.Length - 1];
    }
    public bool GenerateCoin2ForLine() {
        lastCoinsLine = CalcLinePos();
        for (int i=0;i<cprobl.Length;i++) {            
            if (lastCoinsLine < cprobl[i]) {
                return (UnityEngine.Random.value < c1prob[i] + c2prob[i]);
            }
        }
        return UnityEngine.Random.value < c1prob[c1prob.Length-1]+c2prob[c2prob.Length-1];
    }
    public bool GenerateCoin3ForLine() {
        lastCoinsLine = CalcLinePos();
        return true;
    }

    private int CalcLinePos() {
        return gc.GetCurrentJumpPos() + (gc.GetCurrentLinesCount() - gc.GetCurrentLocalPlayerPos());
    }    
}
