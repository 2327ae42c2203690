/*
 * Builds and owns one horizontal row of boxes from a string of tile characters: each character
 * picks a box from the Cache plus an optional extra, collectable or enemy, and the boxes are laid
 * out left to right under this object. The row reports its index through LinesController and hands
 * out boxes by slot. When disintegrating, each box not marked isFallTrough is swapped for the
 * shared empty box while an effect plays, and after one second of play time the whole line goes
 * back to the Cache. The Cache, the collectable engine and the empty box are resolved lazily from
 * the GameController-tagged object.
 */
using UnityEngine;
using System;

public class BoxLineController : MonoBehaviour {

    /// <summary>
    /// Slots of the row; '-' tiles and disintegrated boxes point at the single static emptyBox.
    /// </summary>
    private BoxController[] line;
    private Cache cache;
    private CollectableEngine ce;
    private CharsConroller cc;
    private GameController gc;

    public bool IsEven { get; set; }
    public LinesController linesController { get; set; }

    public bool IsDisintigrating { get; private set; }
    private float disintegrationTime;

    /// <summary>
    /// Box half-width shared by all lines; -1 marks it as not yet read.
    /// </summary>
    private static float HSIZE = -1f;
    private static string [] BOX_DISINTEGRATIONS = new string[] { "DISINTEGRATE_BOX_1" };
    private static string [] BOX_DISINTEGRATIONS_ON_HOVER = new string[] { "DISINTEGRATE_BOX_HOVER_1" }; 
    public static BoxController emptyBox;

    public void InitLine(char[] tiles, bool isEven) {

        // The gc field is assigned only here; Update reads gc.IsPlaying.
        if (null == cc) {
            gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            cc = gc.GetCharsController();
        }

        this.IsDisintigrating = false;
        this.IsEven = isEven;
        // The array is reused on later calls, so its first length stays fixed and only the first
        // line.Length tiles are read.
        if (null == line || 0 == line.Length) {
            line = new BoxController[tiles.Length];
        }

        // For the very first line, a box is borrowed from the cache just to read hsize. Either
        // branch makes sure cache, ce and emptyBox are initialized before the tile cases use them.
        if (HSIZE < 0f) {
            BoxController bc = GetCache().GetBox();
            HSIZE = bc.hsize;
            GetCache().PutBox(bc);
        } else if (null == cache) {
            GetCache();
        }

        // The first box center sits at -HSIZE × count, and each next one is 2×HSIZE further; for
        // example, 5 tiles with HSIZE 0.64 give -3.2, -1.92, -0.64, 0.64 and 1.92.
        float pos = -HSIZE * line.Length;
        for (int i = 0; i < line.Length; ++i) {

            switch (tiles[i]) {

                // empty box
                case '-':
                    // Every '-' slot in every line shares this one object, so its onPos and
                    // position below reflect its latest placement.
                    line[i] = emptyBox;
                    break;

                // just blue
                case 'B':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    break;

                // springs
                case 'S':
                    line[i] = GetCache().GetBox();
                    line[i].Extra = GetCache().GetObject("SPRING");
                    line[i].onLine = this;
                    break;

                // pushs
                case '<':
                    line[i] = GetCache().GetBox();
                    line[i].Extra = GetCache().GetObject("PUSH_LEFT");
                    line[i].onLine = this;
                    break;
                case '>':
                    line[i] = GetCache().GetBox();
                    line[i].Extra = GetCache().GetObject("PUSH_RIGHT");
                    line[i].onLine = this;
                    break;
                case 'C':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    line[i].StaticEnemy = GetCache().GetObject("STATIC_ENEMY").GetComponent<StaticEnemyController>();
                    break;
                
                // collectables
                case 'R':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    // The engine is asked in order, so the gem roll happens only when no letter is
                    // generated; a slot may end up with no collectable.
                    if (ce.GenerateCharForLine()) {
                        line[i].Collectable = GetCache().GetObject("CHAR");
                        line[i].Collectable.GetComponent<InGameCharController>().SetChar(cc.GetNextChar());
                    } else if (ce.GenerateGemForLine()) {
                        line[i].Collectable = GetCache().GetObject("GEM");
                    }
                    break;
                case 'A':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    if (ce.GenerateCoin1ForLine()) {
                        line[i].Collectable = GetCache().GetObject("COIN_1");
                    }else if (ce.GenerateCoin2ForLine()) {
                        line[i].Collectable = GetCache().GetObject("COIN_2");
                    }else if (ce.GenerateCoin3ForLine()) {
                        line[i].Collectable = GetCache().GetObject("COIN_3");
                    }
                    break;
                case 'D':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    line[i].Collectable = GetCache().GetObject("SHIELD");
                    break;
                case 'M':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    // Tries a letter, a gem, then coins 1–3, stopping at the first one the engine
                    // grants.
                    if (ce.GenerateCharForLine()) {
                        line[i].Collectable = GetCache().GetObject("CHAR");
                        line[i].Collectable.GetComponent<InGameCharController>().SetChar(cc.GetNextChar());
                    } else if (ce.GenerateGemForLine()) {
                        line[i].Collectable = GetCache().GetObject("GEM");
                    } else if (ce.GenerateCoin1ForLine()) {
                        line[i].Collectable = GetCache().GetObject("COIN_1");
                    } else if (ce.GenerateCoin2ForLine()) {
                        line[i].Collectable = GetCache().GetObject("COIN_2");
                    } else if (ce.GenerateCoin3ForLine()) {
                        line[i].Collectable = GetCache().GetObject("COIN_3");
                    } 
                    break;


                // lineEnemies
                case 'L':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    GameObject go = GetCache().GetObject("STRAIGHT_LINE_ENEMY");
                    go.GetComponent<StraightLineEnemyController>().SetLeft();
                    this.line[i].AddDynamicEnemy(go);
                    break;
                case 'N':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    go = GetCache().GetObject("STRAIGHT_LINE_ENEMY");
                    go.GetComponent<StraightLineEnemyController>().SetRight();
                    this.line[i].AddDynamicEnemy(go);
                    break;

                // hlines
                case 'H':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    go = GetCache().GetObject("H_LINE_ENEMY");
                    go.GetComponent<HLineEnemyController>().SetLeft();
                    this.line[i].AddDynamicEnemy(go);
                    break;
                case 'Z':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    go = GetCache().GetObject("H_LINE_ENEMY");
                    go.GetComponent<HLineEnemyController>().SetRight();
                    this.line[i].AddDynamicEnemy(go);
                    break;

                // bombs
                case 'O':
                    line[i] = GetCache().GetBox();
                    line[i].onLine = this;
                    GameObject bomb = GetCache().GetObject("BOMB");
                    line[i].Collectable = bomb;
                    // The bomb keeps a reference to its box so GoOff can read the box's line and
                    // slot.
                    bomb.GetComponent<BombController>().bc = line[i];
                    break;
            }
            // onPos is the slot index; BombController uses it together with GetLinePos as grid
            // coordinates.
            line[i].onPos = i;
            line[i].transform.parent = transform;
            line[i].transform.localPosition = new Vector2(pos, 0);
            pos += HSIZE * 2f;
        }
    }

    public void Update() {
        // The countdown only advances while the game is playing, so the one second is measured in
        // play time.
        if (IsDisintigrating && gc.IsPlaying) {
            disintegrationTime -= Time.deltaTime;
            if(0f >= disintegrationTime) {
                this.IsDisintigrating = false;
                // Uses the cache field directly, which InitLine has already set.
                cache.PutBoxLine(this);
            }
        }
    }

    public int GetLinePos() {
        // The row's index among all lines, used by BombController as the x coordinate.
        return this.linesController.GetIndexOfLine(this);
    }

    public BoxController GetBoxAt(int pos) {
        return line[pos];
    }

    public int BoxCount() {
        return line.Length;
    }

    private Cache GetCache() {
        if (null == cache) {
            InitGCandCache();
        }
        return cache;
    }

    private CollectableEngine GetCE() {
        // Checks cache rather than ce because InitGCandCache sets both together.
        if (null == cache) {
            InitGCandCache();
        }
        return ce;
    }

    public void StartDisintegration() {
        // Repeated calls while disintegrating are ignored.
        if (!IsDisintigrating) {
            this.IsDisintigrating = true;
            disintegrationTime = 1f;
            for (int i = 0; i < line.Length; ++i) {
                if (!line[i].isFallTrough) {
                    // With one entry in each effect table this is always 0. The hover variant is
                    // used for a box that was activated, and the cache field must already be set
                    // by InitLine.
                    int which = UnityEngine.Random.Range(0, BOX_DISINTEGRATIONS.Length);
                    GameObject disint = line[i].IsActivated() ? cache.GetObject(BOX_DISINTEGRATIONS_ON_HOVER[which]) : cache.GetObject(BOX_DISINTEGRATIONS[which]);
                    DisintegrateBoxController dbc = disint.GetComponent<DisintegrateBoxController>();
                    // The effect receives the box itself, while the slot is replaced by emptyBox,
                    // so GetBoxAt no longer returns the old box.
                    dbc.box = line[i];
                    disint.transform.parent = this.transform;
                    disint.transform.position = line[i].transform.position;
                    dbc.PlayDisintegrate();
        
                    line[i] = emptyBox;
                }
            }
        } 
    }

    private void InitGCandCache() {
        // A local lookup; the gc field is assigned in InitLine.
        GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        cache = gc.GetCache();
        ce = gc.getCollectableEngine();
        // emptyBox is static, so it is created once and shared by all lines.
        if (null == emptyBox) {
            emptyBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
        }
    }
}
