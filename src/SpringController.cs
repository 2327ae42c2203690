/*
 * Fires the animator's goOff trigger, or does nothing when no animator is assigned.
 */
using UnityEngine;

public class SpringController : MonoBehaviour {

	public Animator springAnim;

	public void GoOff(){
		if(springAnim != null)
			springAnim.SetTrigger("goOff");
	}
}
