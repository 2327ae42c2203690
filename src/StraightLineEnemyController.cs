/*
 * Enemy that attacks and then jumps when the base class sets mustJump, but only while the game is
 * playing and the object is active. The jump target comes from the lines controller's JumpDownBox,
 * on the side held in fallLeft. SetLeft and SetRight choose that side and mirror the sprite to
 * match. Because Abs fixes the sign of the x scale, repeated calls never flip the sprite back.
 */
using UnityEngine;

public class StraightLineEnemyController : DynamicEnemyController {

	private bool fallLeft = true;

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}
		
	// Update is called once per frame
	public override void Update () {
		base.Update ();

		if(gc.IsPlaying && gameObject.activeSelf && mustJump)
		{
			Attack();
			JumpTo(onLine.linesController.JumpDownBox(this, fallLeft));
		}
	}

	public void SetRight(){
		fallLeft = false;
		spriteBody.transform.localScale = new Vector3(-Mathf.Abs(spriteBody.transform.localScale.x), 
		                                              spriteBody.transform.localScale.y,
		                                              spriteBody.transform.localScale.z);
	}

	public void SetLeft(){
		fallLeft = true;
		spriteBody.transform.localScale = new Vector3(Mathf.Abs(spriteBody.transform.localScale.x), 
		                                              spriteBody.transform.localScale.y,
		                                              spriteBody.transform.localScale.z);
	}

	public override void ResetEnemy ()
	{
		base.ResetEnemy ();
	}
}
