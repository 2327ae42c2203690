/*
 * Shows a single character in the in-game letter label.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameCharController : MonoBehaviour
{
    public Text c;

    public void SetChar(char c)
    {
        this.c.text = c.ToString();
    }
}
