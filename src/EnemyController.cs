/*
 * The base enemy. Start finds the GameController and AudioManager on the object tagged
 * GameController. Kill marks the enemy as dying and spawns a pooled disintegrate animation at its
 * position, and ResetEnemy clears that flag for reuse. Start must run before Kill, because Kill
 * uses gc.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {    
    public bool IsDying = false;    
    protected GameController gc;
    protected AudioManager am;
    public BoxController OnBox {
        get;
        set;
    }
    public Animator anim;
	// Use this for initialization
	public virtual void Start () {
		this.gc = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController>();
        this.am = GameObject.FindGameObjectWithTag("GameController").GetComponent<AudioManager>();
    }
	
	// Update is called once per frame
	public virtual void Update () {
	}

    public void Attack () {
        anim.SetTrigger("Attack");
    }

    public virtual void Kill () {
        IsDying = true;
        GameObject anim = gc.GetCache().GetObject("ENEMY_DISINTEGRATE_ANIM");
        anim.transform.position = transform.position;
        DisintegrateAnimationController dac = anim.GetComponent<DisintegrateAnimationController>();
        dac.PlayAnim();
    }    

    public virtual void ResetEnemy () {
        IsDying = false;
    }    
}
