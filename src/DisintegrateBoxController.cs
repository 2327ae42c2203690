/*
 * Plays a box disintegrate animation, then returns itself and its box to the Cache. GetCache finds
 * the GameController by tag on first use and keeps the result.
 */
using UnityEngine;

public class DisintegrateBoxController : MonoBehaviour {
    public Animator anim;
    private Cache cache;
    public BoxController box;

    public void PlayDisintegrate () {
        anim.Play(0,-1,0);        
    }

    public void Disintegrated () {
        GetCache().PutObject(gameObject);        
    }    

    public void RemoveBox () {
        GetCache().PutBox(box);
    }

    public Cache GetCache () {
        if (null == cache) {
            cache = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().GetCache();
        }
        return cache;
    }
}
