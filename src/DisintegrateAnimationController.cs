/*
 * Plays a named animation on this object's Animator, then hands the object to a cache looked up
 * through the object tagged GameController.
 */
using UnityEngine;

public class DisintegrateAnimationController : MonoBehaviour
{
    public string animName = "EnemyDisintegrateAnimation";
    private Animator anim;
    private Cache cache;

    // Use this for initialization
    public void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void PlayAnim()
    {
        // Fetched again here in case PlayAnim runs before Start.
        if (null == anim)
        {
            anim = GetComponent<Animator>();
        }
        anim.Play(animName);
    }

    public void Terminated()
    {
        GetCache().PutObject(gameObject);
    }

    public Cache GetCache()
    {
        if (null == cache)
        {
            // Looked up on first call only; later calls reuse the stored cache.
            cache = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().GetCache();
        }
        return cache;
    }
}
