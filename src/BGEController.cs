/*
 * Drifts one background sprite across the view with a slow random velocity, plus a parallax shift
 * opposite to the camera controller's dx and dy. Once the sprite is fully off screen, it picks a
 * new velocity and respawns just outside the edge it will travel in from. Camera extents are
 * cached at Start, so later changes to the camera size or screen aspect are not picked up.
 */
using UnityEngine;

public class BGEController : MonoBehaviour {

    private const float PARALAX = 0.3f;

    private Vector2 velocity = Vector2.up; 
    private float ds; // size of the object
    private float osh; // my horizontal size of the camera
    private float osv; // my vertical size of the camera

    private CameraController cc;
    private BackgroundElementsController bgec;

    public void Start() {
        // Half the sprite's width, used as the margin for spawning and for the off-screen check.
        ds = GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
        RandomizeVecolity();
        osv = Camera.main.orthographicSize;
        // Half-width of the orthographic view: the half-height times the screen aspect ratio.
        osh = Camera.main.orthographicSize * ((float)Screen.width / Screen.height);
        cc = Camera.main.gameObject.GetComponent<CameraController>();
        bgec = GameObject.FindGameObjectWithTag("BACKGROUND_ELEMENTS").GetComponent<BackgroundElementsController>();
    }

    private void RandomizeVecolity() {
        // x ranges over [-0.5, 0.5] and y over [-0.9, 0.1], so most directions point downward;
        // after normalizing, the speed is 0.02 to 0.32 units per second.
        velocity.x = Random.value - 0.5f;
        velocity.y = Random.value - 0.9f;
        velocity.Normalize();
        float v = 0.02f + Random.value * 0.3f;
        velocity *= v;
    }

    private void RandomizePosition() {

        Vector2 newPos = Vector2.zero;

        // Spawns on the side opposite the dominant motion: a mostly leftward element appears ds
        // beyond the right edge, and a mostly downward one appears ds above the top. The other
        // coordinate falls in the half of the view on the side it moves away from.
        if (Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y)) {
            if (velocity.x < 0) {
                if (velocity.y < 0) {
                    newPos.x = ds + Camera.main.transform.position.x + osh;
                    newPos.y = Camera.main.transform.position.y + osv * Random.value;
                } else {
                    newPos.x = ds + Camera.main.transform.position.x + osh;
                    newPos.y = Camera.main.transform.position.y - osv * Random.value;
                }
            } else {
                if (velocity.y < 0) {
                    newPos.x = -ds + Camera.main.transform.position.x - osh;
                    newPos.y = Camera.main.transform.position.y + osv * Random.value;
                } else {
                    newPos.x = -ds + Camera.main.transform.position.x - osh;
                    newPos.y = Camera.main.transform.position.y - osv * Random.value;
                }
            }
        } else {
            if (velocity.x < 0) {
                if (velocity.y < 0) {
                    newPos.x = Camera.main.transform.position.x + osh * Random.value;
                    newPos.y = ds + Camera.main.transform.position.y + osv;
                } else {
                    newPos.x = Camera.main.transform.position.x + osh * Random.value;
                    newPos.y = - ds + Camera.main.transform.position.y - osv;
                }
            } else {
                if (velocity.y < 0) {
                    newPos.x = Camera.main.transform.position.x - osh * Random.value;
                    newPos.y = ds + Camera.main.transform.position.y + osv;
                } else {
                    newPos.x = Camera.main.transform.position.x - osh * Random.value;
                    newPos.y = -ds + Camera.main.transform.position.y - osv;
                }
            }
        }

        transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
        
    }


    private void CheckPosition() {
        // The off-screen test allows 2×ds beyond the view while spawning uses only ds, so a
        // freshly placed element is not recycled again on the next frame.
        if (transform.position.x + 2f * ds + osh < Camera.main.transform.position.x ||
            transform.position.x - 2f * ds - osh > Camera.main.transform.position.x ||
            transform.position.y + 2f * ds + osv < Camera.main.transform.position.y ||
            transform.position.y - 2f * ds - osv > Camera.main.transform.position.y) {
            RandomizeVecolity();
            RandomizePosition();
        }
    }


	public void Update () {
        Vector3 p = transform.position + (Vector3)(velocity * Time.deltaTime);
        // Parallax subtracts 0.3 of the camera controller's dx and dy each frame; unlike the
        // velocity term, this shift is not multiplied by deltaTime.
        p.x -= cc.dx * PARALAX ;
        p.y -= cc.dy * PARALAX;
        transform.position = p;
        CheckPosition();
	}
}
