/*
 * Shows one letter in two labels, active and inactive; IsActiv chooses which of the two is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharController : MonoBehaviour
{
    public Text activeChar;
    public Text inactiveChar;

    /// <summary>
    /// Reads the active label's visibility; SetChar writes both labels, so toggling keeps the same
    /// letter.
    /// </summary>
    public bool IsActiv{
        get { return activeChar.gameObject.activeSelf; }
        set { 
            activeChar.gameObject.SetActive(value);
            inactiveChar.gameObject.SetActive(!value);
        }
    }

    public void SetChar(char c)
    {
        activeChar.text = c.ToString();
        inactiveChar.text = c.ToString();
    }
}
