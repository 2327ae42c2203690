/*
 * Detonates a bomb sitting on a box. It reads the box's line index and slot as grid coordinates,
 * shakes the camera and shows a cached explosion effect. It then clears enemies in the surrounding
 * cells and reports each kind killed to the tracking engine.
 */
using UnityEngine;

public class BombController : MonoBehaviour {

    public GameController gc;

    public BoxController bc { get; set; }

    private int r = 2;

    public void GoOff(TrackingEngine trackingEngine) {
        int cx = bc.onLine.GetLinePos();
        int cy = bc.onPos;
        Camera.main.gameObject.GetComponent<CameraController>().ShakeTheCamera();
        GameObject bombExplosion = gc.GetCache().GetObject("BOMB_EXPLOSION");
        bombExplosion.transform.position = transform.position;
        bombExplosion.GetComponent<BombExplosion>().Explode();
        // With r = 2 this covers a 5×5 square minus its four corners; for example, at (4,6)
        // columns 2 and 6 take rows 5–7 and columns 3–5 take rows 4–8, 21 cells in all.
        for(int x = cx - r; x <= cx + r; ++x) {
            if (x == cx - r || x == cx + r) {
                for (int y = cy - r + 1; y <= cy + r - 1; ++y) {
                    KillEnemyAt(x, y, trackingEngine);
                }
            } else {
                for (int y = cy - r; y <= cy + r; ++y) {
                    KillEnemyAt(x, y, trackingEngine);
                }
            }
        }
    }

    private void KillEnemyAt(int line, int pos, TrackingEngine trackingEngine) {
        BoxController box = gc.GetBoxAt(line, pos);
        if (null != box) {
            // Kinds are reported before KillEnemies runs; staticEnemiesCount is the value
            // BoxController.Update last stored.
            if (0 < box.staticEnemiesCount) {
                trackingEngine.StaticEnemyKilledWithABomb();
            }
            for (int i = box.DynamicEnemiesCount() - 1; 0 <= i; --i) {
                GameObject obj = box.DynamicEnemyAt(i);
                if (null != obj.GetComponent<HLineEnemyController>()) {
                    trackingEngine.LineEnemyKilledWithABomb();
                } else if (null != obj.GetComponent<StraightLineEnemyController>()) {
                    trackingEngine.DiagonalEnemyKilledWithABomb();
                }
            }
            box.KillEnemies();
        }
    }
}
