using UnityEngine;

/// <summary>
/// The player's shield, which absorbs one hit.
/// </summary>
public class ShieldController : MonoBehaviour
{
    private bool hasShield;

    public bool HasShield()
    {
        return hasShield;
    }

    public void ActivateShield()
    {
        hasShield = true;
    }

    public void RemoveShield()
    {
        hasShield = false;
    }
}
