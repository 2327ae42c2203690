/*
 * Makes the camera follow the player. It keeps the player within a margin of the view edges and
 * eases toward a point YOFFS above the player. Start and NewGame snap the camera onto the player.
 * Update follows only when the game is not dying, over or continuing. ShakeTheCamera runs a
 * coroutine that writes a horizontal offset, and Update adds that offset when it sets the
 * position.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {
    
    public GameObject player;		//Public variable to store a reference to the player game object
    public const float YOFFS = 3f;
    private Vector3 pos;	
    /// <summary>
    /// osh is orthographicSize, the half-height of the view, and osw is the half-width (osh *
    /// aspect), both in world units.
    /// </summary>
    private float osw;   
    private float osh; 
    private float cameraz;
    /// <summary>
    /// The gap kept between the player and the view edge.
    /// </summary>
    private float minx = 1;
    private float miny = 2;
    public float dx;
    public float dy;    
    public GameController gc;
    float speed = 2;

    Vector3 shakeOffset = Vector3.zero;

    //Use this for initialization
    public void Start () {
		pos = transform.position;		
		cameraz = transform.position.z;
		pos.x = player.transform.position.x;
        pos.y = player.transform.position.y + YOFFS;        
		transform.position = pos;        
        osh = Camera.main.orthographicSize;
        osw = osh * Camera.main.aspect;        
	}
	
	// Update is called once per frame
	public void Update () {
        if (gc.State != GameController.GameState.InDying && gc.State != GameController.GameState.InGameOver && gc.State != GameController.GameState.InContinueGame) {
            // When the player is farther than osw - minx from the target, the target is pulled so
            // the player sits exactly that far away. For example, with osw 5, minx 1, pos.x 0 and
            // the player at 6, pos.x becomes 6 - 4 = 2.
            if (Mathf.Abs(player.transform.position.x - pos.x) > osw - minx) {
                pos.x = player.transform.position.x + (player.transform.position.x > pos.x ? -(osw - minx) : osw - minx);
            }
            if (Mathf.Abs(player.transform.position.y - pos.y) > osh - miny) {
                pos.y = player.transform.position.y + (player.transform.position.y > pos.y ? -(osh - miny) : osh - miny);
            }

            // The camera follows 1.5 times faster while in flight.
            float inf = (gc.State == GameController.GameState.InFlight) ? 1.5f : 1f;

            // The easing factor is deltaTime * 2 * inf. At 60 fps on the ground that is about
            // 0.033, so the camera closes roughly 3% of the remaining gap each frame.
            pos = Vector3.Lerp(pos, player.transform.position + Vector3.up * YOFFS, Time.deltaTime * speed * inf);
            pos.z = cameraz;

            // dx and dy are measured against the camera's current position, which still includes
            // last frame's shake offset.
            dx = pos.x - transform.position.x;
            dy = pos.y - transform.position.y;

            transform.position = pos + shakeOffset;
        }
	}

    public void ShakeTheCamera() {
        StartCoroutine(Shake());
    }

    /// <summary>
    /// A 0.2 s sine on x with amplitude 0.1 and period 0.07 s, which is about three swings. The
    /// offset is zeroed at the end. It only shows on screen when Update applies it.
    /// </summary>
    private IEnumerator Shake() {
        float lifeTime = 0.2f;
        float sineLength = 0.07f;
        float t = 0f;

        float intensity = 0.1f;

        while (t < lifeTime) {
            t += Time.deltaTime;
            shakeOffset.x = intensity * Mathf.Sin(2*Mathf.PI*(t / sineLength));
            yield return null;
        }

        shakeOffset.x = 0;
        shakeOffset.y = 0;
    }

    public void NewGame () {
        pos = transform.position;
        cameraz = transform.position.z;
        pos.x = player.transform.position.x;
        pos.y = player.transform.position.y + YOFFS;
        pos.z = cameraz;
        transform.position = pos;
    }
}
