/*
 * Mirrors the gem count into a label, rewriting it only on change; the starting -1 forces the
 * first write.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemsController : MonoBehaviour
{
    public GameController gc;
    public Text gemsText;

    private int gems = -1;

    public void Update()
    {
        if (gems != gc.GetGems())
        {
            gems = gc.GetGems();
            gemsText.text = gems.ToString();
        }
    }
}
