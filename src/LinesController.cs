/*
 * Keeps the rising column of box lines that the player climbs, along with the player's line index
 * and box index. TileEngine appends lines at the top through AddNewLine; each new line alternates
 * between even and odd, and odd lines are offset by half a box. RemoveZeroLine drops lines from
 * the bottom and shifts PlayerOnLine down with them. The jump, push and enemy-move methods compute
 * a target box and update the player indices when the player moves. Where no real box exists, they
 * place a pooled EMPTY_BOX at the spot where the mover would land.
 */
using System.Collections.Generic;
using UnityEngine;

public class LinesController {

    /// <summary>
    /// This z value is applied by UpdateLinesZPos to every line below the player's.
    /// </summary>
    private const float Z_OFFSET_AFTER_PLAYER = -1f;
    /// <summary>
    /// The number of lines kept generated from the player's line upward; InitLines fills the column
    /// until lines.Count - PlayerOnLine reaches this number.
    /// </summary>
    private const int LINES_COUNT = 15;

    /// <summary>
    /// hsize is the x offset of odd lines; HS is the vertical distance between consecutive lines.
    /// </summary>
    private float hsize = 0.64f;
    private const float HS = 0.96f;

    public int PlayerOnLine { get; private set; }

    public int PlayerOnPos { get; private set; }

    private bool isLastAddedEven = false;

    private List<BoxLineController> lines = new List<BoxLineController>(LINES_COUNT);

    private Cache cache;
    private TileEngine te;
    private GameController gc;

    public LinesController(Cache cache, GameController gc) {
        this.cache = cache;
        this.gc = gc;
        te = new TileEngine(this, this.cache, gc);
    }

    public int GetCurrentLinesCount() {
        return lines.Count;
    }

    public void NewGame() {
        isLastAddedEven = false;
        PlayerOnLine = 0;
        InitLines();
        // The player starts on the middle box of the bottom line; a line of 7 boxes gives index 3.
        PlayerOnPos = lines[0].BoxCount() / 2;
    }

    public void ResetPlayerToZero() {
        if(PlayerOnLine != 0) {
            Debug.Log("player not on 0, player is on: " + PlayerOnLine);
        }
        PlayerOnLine = 0;
        PlayerOnPos = lines[0].BoxCount() / 2;
    }


    private void InitLines() {
        te.GenerateInitialTile();
        while (lines.Count - PlayerOnLine < LINES_COUNT) {
            te.GenerateRandomTile(GetCurrentLinesCount() - PlayerOnLine);
        }
    }

    public int GetIndexOfLine(BoxLineController blc) {
        return lines.IndexOf(blc);
    }

    public void AddNewLine(char[] line) {
        BoxLineController blc = cache.GetBoxLine();
        blc.linesController = this;
        // The first line is always even and each later line flips parity, so odd lines sit hsize
        // to the right and HS above the previous line.
        if (lines.Count == 0) { 
            isLastAddedEven = true;
        }
        else {
            isLastAddedEven = !isLastAddedEven;
        }

        blc.InitLine(line, isLastAddedEven);

        if (lines.Count == 0) {
            blc.transform.position = new Vector2(0, GameController.INITIAL_OFFSET);
        }
        else {
           int lineIndex = lines.Count - 1;
            float y = lines[lineIndex].transform.position.y + HS;
            blc.transform.position = new Vector2(isLastAddedEven ? 0 : hsize, y);
        }

        lines.Add(blc);
    }

    public BoxController PushLeft() {
        return Push(true);
    }

    public BoxController PushRight() {
        return Push(false);
    }

    public void ClearAllLines() {
        lines.Clear();
    }

    private BoxController Push(bool left) {
        int newPos = PlayerOnPos + (left ? -1 : 1);
        // A target off either end leaves the indices unchanged and returns an empty box one box
        // width beside the current box.
        if(newPos < 0 || newPos >= lines[PlayerOnLine].BoxCount()) {
            BoxController box = lines[PlayerOnLine].GetBoxAt(PlayerOnPos);
            Vector2 vec = box.transform.position;
            BoxController emptyBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
            emptyBox.transform.position = new Vector2(vec.x + (left ? -box.hsize : box.hsize), vec.y);
            emptyBox.onLine = lines[PlayerOnLine];
            return emptyBox;
        } else {
            int oldPos = PlayerOnPos;
            PlayerOnPos = newPos;
            BoxController oldOrNewBox = GetBoxAtPlayer();

            // PlayerOnPos has already moved, so the empty box replacing a fall-through box is
            // placed from the old box's position.
            if (oldOrNewBox.isFallTrough) {
                // empty box for push (old one is falltrough)
                oldOrNewBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
                BoxController box = lines[PlayerOnLine].GetBoxAt(oldPos);
                Vector2 vec = box.transform.position;
                oldOrNewBox.transform.position = new Vector2(vec.x + (left ? -box.hsize : box.hsize), vec.y);
                oldOrNewBox.onLine = lines[PlayerOnLine];
                oldOrNewBox.onPos = PlayerOnPos + (left ? -1 : 1);
            }

            return oldOrNewBox;
        }

    }

    public BoxController GetBoxFlightAfterLines(int lines) {
        // Tiles are added until at least the requested number of lines exists from the player's
        // line upward.
        for (int i = GetCurrentLinesCount() - PlayerOnLine; i < lines; i = GetCurrentLinesCount() - PlayerOnLine) {
            AddNewTile();
        }

        // The landing line is the second from the top, at its middle index, moved one left when
        // the player was left of the middle. With 8 boxes and the player at 2, the middle 4
        // becomes 3 and prev is true.
        BoxLineController newLine = this.lines[this.lines.Count - 2];
        int newBoxPos = newLine.BoxCount() / 2;
        bool prev = false;
        if(PlayerOnPos < newBoxPos) {
            --newBoxPos;
            prev = true;
        }
        PlayerOnPos = newBoxPos;
        PlayerOnLine = this.lines.Count - 2;
        UpdateLinesZPos();

        BoxController newBox = newLine.GetBoxAt(PlayerOnPos);

        if (newBox.isFallTrough) {
            // empty box for push (old one is falltrough)
            newBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
            // The empty box is placed from a box on the top line, shifted half sideways and moved
            // down by HS.
            BoxController box = this.lines[this.lines.Count - 1].GetBoxAt(newLine.BoxCount() / 2 - 1);
            Vector2 vec = box.transform.position;
            newBox.transform.position = new Vector2(vec.x + (prev ? -box.hsize : box.hsize), vec.y - HS);
            newBox.onLine = newLine;
            newBox.onPos = PlayerOnPos;
        }
        
        return newBox;
    }

    public BoxController JumpLeft(int lines = 1) {
        // Diagonal jumps land on the opposite parity, so an even count is raised to odd: 2 becomes
        // 3, while 1 stays 1.
        int realLines = lines % 2 == 0 ? lines + 1 : lines;
        // On an even line, left targets index-1 and right targets the same index. On an odd line,
        // left keeps the index and right adds 1. From index 4 on an even line, left gives 3 and
        // right gives 4.
        int jumpPos = this.lines[PlayerOnLine].IsEven ?  PlayerOnPos - 1 : PlayerOnPos;
        return Jump(true, jumpPos, realLines);
    }

    public BoxController JumpRight(int lines = 1) {
        int realLines = lines % 2 == 0 ? lines + 1 : lines;
        int jumpPos = this.lines[PlayerOnLine].IsEven ? PlayerOnPos : PlayerOnPos + 1;
        return Jump(false, jumpPos, realLines);
    }

    private BoxController Jump(bool left, int np, int lines) {
        // lines[PlayerOnLine + lines] must already exist; the lines generated ahead of the player
        // provide it.
        if (np < 0 || np >= this.lines[PlayerOnLine + lines].BoxCount()) {
            BoxController box = this.lines[PlayerOnLine].GetBoxAt(PlayerOnPos);
            Vector2 vec = box.transform.position;
            BoxController emptyBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
            Debug.Log("empty object geted from cache: " + emptyBox.gameObject.tag);
            emptyBox.transform.position = new Vector2(vec.x + (left ? -box.hsize : box.hsize), vec.y + lines * HS);
            emptyBox.onLine = this.lines[PlayerOnLine + lines];
            return emptyBox;
        }
        else {
            // The line index advances before the fall-through check, so the player moves even when
            // landing on an empty box.
            PlayerOnLine += lines;
            UpdateLinesZPos();

            int oldPos = PlayerOnPos;
            PlayerOnPos = np;
            BoxController oldOrNewBox = GetBoxAtPlayer();

            if (oldOrNewBox.isFallTrough) {
                // empty box for push (old one is falltrough)
                oldOrNewBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
                BoxController box = this.lines[PlayerOnLine - lines].GetBoxAt(oldPos);
                Vector2 vec = box.transform.position;
                oldOrNewBox.transform.position = new Vector2(vec.x + (left ? -box.hsize : box.hsize), vec.y + lines * HS);
                oldOrNewBox.onLine = this.lines[PlayerOnLine];
                oldOrNewBox.onPos = np;
            }

            return oldOrNewBox;
        }
    }

    private void UpdateLinesZPos() {
        // Only lines strictly below the player are changed; the player's line and the lines above
        // keep their z.
        for (int i = 0; i < PlayerOnLine; ++i) {
            BoxLineController line = this.lines[i];
            Vector3 vec = line.transform.position;
            vec.z = Z_OFFSET_AFTER_PLAYER;
            line.transform.position = vec;
        } 
    }

    public BoxController JumpHorizontalBox(DynamicEnemyController dec, bool left) {
        // Enemy moves never change the player indices. A removed line or an index off either end
        // returns the shared BoxLineController.emptyBox; otherwise the real box is returned, which
        // may be fall-through.
        int np = left ? dec.OnBox.onPos - 1 : dec.OnBox.onPos + 1;
        int lin = lines.IndexOf(dec.onLine);
        if (lin < 0 || np < 0 || np >= this.lines[lin].BoxCount()) {
            return BoxLineController.emptyBox;
        } else {
            return this.lines[lin].GetBoxAt(np);
        }
    }

    public BoxController JumpDownBox(DynamicEnemyController dec, bool left) {
        // This uses the same parity rule as the diagonal jumps, applied one line down.
        int np = left ? (dec.onLine.IsEven ? dec.OnBox.onPos - 1 : dec.OnBox.onPos) : (dec.onLine.IsEven ? dec.OnBox.onPos : dec.OnBox.onPos + 1);
        
        int down = 1;
        int lin = lines.IndexOf(dec.onLine);
        // The method returns null when the enemy's line has already been removed from the list.
        if(lin < 0) {
            Debug.Log("on line is :" + lin + " !!!");
            return null;
        }
        // With no line below, an index off either end, or a disintegrating line below, the result
        // is an empty box one HS below, beside the current box.
        if (lin - down < 0 || np < 0 || np >= this.lines[lin - down].BoxCount() || this.lines[lin - down].IsDisintigrating) {
            BoxController box = lines[lin].GetBoxAt(dec.OnBox.onPos);
            Vector2 vec = box.transform.position;
            BoxController emptyBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
            emptyBox.transform.position = new Vector2(vec.x + (left ? -box.hsize : box.hsize), vec.y - down*HS);
            emptyBox.onLine = lines[lin];
            emptyBox.onPos = dec.OnBox.onPos;
            return emptyBox;
        }
        else {
            int lineIndex = lin - down;
            BoxController oldOrNewBox = GetBoxAt(lineIndex, np);

            if (oldOrNewBox.isFallTrough) {
                // empty box for push (old one is falltrough)
                BoxController oldBox = dec.OnBox;
                Vector2 vec = oldBox.transform.position;
                oldOrNewBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
                oldOrNewBox.transform.position = new Vector2(vec.x + (left ? -oldBox.hsize : oldBox.hsize), vec.y - down * HS);
                oldOrNewBox.onLine = lines[lineIndex];
                oldOrNewBox.onPos = np;
            }

            return oldOrNewBox;
        }
    }

    public BoxController JumpStraight(int lines) {
        // Straight jumps keep the same index, so they need lines of the same parity: an odd count
        // is raised to even, and 3 becomes 4.
        int realLines = lines % 2 == 1 ? lines + 1 : lines;
        PlayerOnLine += realLines;
        UpdateLinesZPos();
        BoxController oldOrNewBox = GetBoxAtPlayer();

        if (oldOrNewBox.isFallTrough) {
            // empty box for jump (old one is falltrough)
            BoxController box = this.lines[PlayerOnLine - realLines].GetBoxAt(PlayerOnPos);
            Vector2 vec = box.transform.position;
            oldOrNewBox = cache.GetObject("EMPTY_BOX").GetComponent<BoxController>();
            oldOrNewBox.transform.position = new Vector2(vec.x, vec.y + realLines * HS);
            oldOrNewBox.onLine = this.lines[PlayerOnLine];
            oldOrNewBox.onPos = PlayerOnPos;
        }

        return oldOrNewBox;
    }

    public void AddNewTile() {
        te.GenerateRandomTile(GetCurrentLinesCount() - PlayerOnLine);
    }

    public void RemoveZeroLine() {
        BoxLineController line = lines[0];
        lines.RemoveAt(0);
        // Decrementing keeps PlayerOnLine pointing at the same line after the list shifts down by
        // one.
        if(gc.IsPlaying && PlayerOnLine > 0) {
            PlayerOnLine--;
        }
        line.StartDisintegration();
    }
    
    public void DestroyCurrentLines() {
        // Each line starts disintegrating and is returned to the cache from the top down;
        // ClearAllLines only drops the references.
        for (int i = lines.Count - 1; i >= 0; --i) {
            lines[i].StartDisintegration();
            cache.PutBoxLine(lines[i]);
        }
        lines.Clear();
    }

    public BoxController GetBoxAtPlayer() {
        return GetBoxAt(PlayerOnLine, PlayerOnPos);
    }

    private BoxController GetBoxAt(int line, int pos) {
        return lines[line].GetBoxAt(pos);
    }

	public BoxLineController GetTopLine () {
        return lines[lines.Count - 1];        
    }

    public BoxLineController GetLineAt(int line) {
        return lines[line];
    }
}
