/*
 * Holds the scattered background elements and, on NewGame, places them at random, non-overlapping
 * local positions.
 */
using UnityEngine;

public class BackgroundElementsController : MonoBehaviour {

    public GameObject[] go;

    public BackgroundElementsController() {
    
    }
	public void Start() {
        // Doubles the set by cloning each original once and parenting the clones to this object;
        // for example, 3 elements become 6, with entries 3–5 copying 0–2.
        GameObject[] _go = new GameObject[go.Length * 2];
        for(int i = 0; i < _go.Length; ++i) {
            if (i < go.Length) {
                _go[i] = go[i];
            } else {
                _go[i] = Instantiate(go[i % go.Length]);
                _go[i].transform.parent = transform;
            }
        }
        go = _go;
    }

    private void RandomizeElements() {
        float w = Camera.main.orthographicSize * ((float)Screen.width / Screen.height);
        float h = Camera.main.orthographicSize;
        Vector2[] pos = new Vector2[go.Length];
        for(int i = 0; i < go.Length; ++i) {
            // Candidate points span ±1.5 half-extents of the view on each axis, shifted up 3
            // units. A point within 3 units of any earlier one is rejected, and index i is retried
            // through i--.
            pos[i] = new Vector2((Random.value * 3f * w - 1.5f * w), (Random.value * 3f * h - 1.5f * h) + 3f);
            bool good_point = true;
            for(int j = 0; j < i; ++j) {
                if((pos[i] - pos[j]).magnitude < 3f) {
                    good_point = false;
                    i--;
                    break;
                }
            }
            if(good_point) {
                go[i].transform.localPosition = new Vector3(pos[i].x, pos[i].y, go[i].transform.localPosition.z);
            }
        }
    }

    public void NewGame() {
        RandomizeElements();
    }

    public void Update() {
    }
}
