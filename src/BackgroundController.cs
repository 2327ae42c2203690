/*
 * Tints this sprite once at start from 0–255 channel values, which ToFloat divides by 255 to get
 * Unity's 0–1 range.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour {

    public BackgroundController() {

    }

	private void Start() {
        GetComponent<SpriteRenderer>().color = new Color(ToFloat(72), ToFloat(182), ToFloat(206));
    }
	
	// Update is called once per frame
	private void Update () {
	
	}

    private float ToFloat(int c) {
        return c / 255f;
    }
}
