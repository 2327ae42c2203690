/*
 * Scrolls three background objects downward at 0.3 units per second and recycles them in a loop:
 * whichever falls below -12 is placed 10 units above the topmost one. For example, if all three
 * start at y=0, Start places them at -10, 0 and 10, and after about 6.7 seconds the first jumps
 * from -12 to 18.
 */
using UnityEngine;

public class BGDistortionController : MonoBehaviour {

    private const float FACTOR = 0.3f;
    public GameObject[] objs;
    private Vector3 p1 = Vector3.zero;
    private Vector3 p2 = Vector3.zero;
    private Vector3 p3 = Vector3.zero;

    public void Start() {
        p1 = objs[0].transform.localPosition;
        p2 = objs[1].transform.localPosition;
        p3 = objs[2].transform.localPosition;
        p1.y -= 10f;
        p3.y += 10f;
        objs[0].transform.localPosition = p1;
        objs[1].transform.localPosition = p2;
        objs[2].transform.localPosition = p3;
    }

    public void Update() {
        float ds = FACTOR * Time.deltaTime;
        p1.y -= ds;
        p2.y -= ds;
        p3.y -= ds;
        if (p1.y < -12f) {
            p1.y = p3.y + 10f;
        }

        if (p2.y < -12f) {
            p2.y = p1.y + 10f;
        }

        if (p3.y < -12f) {
            p3.y = p2.y + 10f;
        }

        objs[0].transform.localPosition = p1;
        objs[1].transform.localPosition = p2;
        objs[2].transform.localPosition = p3;
    }
}
