/*
 * Plays one of three light-splash animations chosen by animNum, then hands this object back to the
 * cache held by the GameController-tagged object.
 */
using UnityEngine;

public class LightSplashController : MonoBehaviour {

	Animator anim;

	Cache cache;

	public int animNum;

	public LightSplashController() {
	
	}

	// Use this for initialization
	public void Start () {
		anim = GetComponent<Animator>();
	}
	
	public void PlayAnim () {
		// PlayAnim can run before Start, so the Animator is fetched here too.
		if (null == anim) {
			anim = GetComponent<Animator>();
		}
		// Any animNum outside 0 to 2 plays nothing.
		switch( animNum ) {
			case 0:
				anim.Play("LightSplash");
				break;
			case 1:
				anim.Play("LightSplash2");
				break;
			case 2:
				anim.Play("LightSplash3");
				break;
		}
	}

    public void LightSplashTerminated() {
        GetCache().PutObject(this.gameObject);
    }

    public Cache GetCache() {
		if( null == cache ) {
			cache = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().GetCache();
		}

        return cache;
    }
}
