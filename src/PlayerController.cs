/*
 * Drives the player's visuals. It fires Animator triggers for jumping, jet pack use, dying and
 * resetting, moves the sprite to a fixed depth while falling and restores that depth on Reset.
 * Shield calls are passed through to a ShieldController on the same object.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    public GameObject spriteBody;
    public GameController gc;
    private const float FALLING_Z = 0f;

    private ShieldController sc;
    public Animator anim;
    private float orgz;

    public void Start()
    {
        // The ShieldController must be fetched before RemoveShield, which uses it. The sprite's
        // starting z is saved here for Reset.
        sc = GetComponent<ShieldController>();
        RemoveShield();
        orgz = spriteBody.transform.position.z;
    }

    public void Update()
    {

    }


    public void FaceLeftDir(bool left)
    {
        // Clearing the rotation first makes the call absolute: repeated calls with true leave the
        // sprite turned 180 degrees once instead of flipping it back and forth.
        spriteBody.transform.rotation = Quaternion.identity;
        if (left) spriteBody.transform.Rotate(Vector3.up, 180f);
    }

    public void Jump()
    {
        anim.SetTrigger("MustJump");
    }

    public void StartJetPack()
    {
        anim.SetTrigger("UseJetPack");
    }

    public void EndJetPack()
    {
        anim.SetTrigger("JetPackLanding");
    }

    public void FallDown()
    {
        anim.SetBool("Falling", true);
        Vector3 spritePos = spriteBody.transform.position;
        spritePos.z = FALLING_Z;
        spriteBody.transform.position = spritePos;
    }

    public void Dying()
    {
        anim.SetTrigger("Dying");
    }

    public void Reset()
    {
        anim.SetTrigger("Reset");
        anim.SetBool("Falling", false);
        Vector3 spritePos = spriteBody.transform.position;
        spritePos.z = orgz;
        spriteBody.transform.position = spritePos;
    }

    #region Shield
    public bool HasShield()
    {
        return sc.HasShield();
    }

    public void ActivateShield()
    {
        sc.ActivateShield();
    }
    public void RemoveShield()
    {
        sc.RemoveShield();
    }
    #endregion
    #region ResetPlayer
    public void ResetPlayer()
    {
        RemoveShield();
    }
    #endregion

}
