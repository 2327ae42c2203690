/*
 * Each frame scales this object to the height of rt, mirrored when left is false, and pins it
 * horizontally to the left or right edge of the text label.
 */
using UnityEngine;
using UnityEngine.UI;


public class HudbgController : MonoBehaviour
{
    public Text text;
    public RectTransform rt;

    private Vector3[] fct = new Vector3[4];
    private Vector3[] fci = new Vector3[4];
    private Vector3 pos = Vector3.zero;

    private float oh = 1.28f;
    public bool left = true;

    private float workAroundW = -1.0f;

    private void Update()
    {
        rt.GetWorldCorners(fci);
        float ch = fci[1].y - fci[0].y;
        float scale = ch / oh * 1.2f;

        transform.localScale = new Vector3(left ? scale : -scale, scale, scale);

        text.rectTransform.GetWorldCorners(fct);

        if(0 > workAroundW)
        {
            // Computed once: 22% of the camera's visible world width, so orthographic size 5 at
            // 16:9 gives about 3.91.
            workAroundW = 2 * Camera.main.orthographicSize * ((float) Screen.width / Screen.height) * 0.22f;
        }

        pos.x = left ? fct[0].x + workAroundW : fct[2].x - workAroundW;
        
        pos.y = transform.position.y;
        pos.z = transform.position.z;
        transform.position = pos;
    }
}
