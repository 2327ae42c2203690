using UnityEngine;

public class CollectablesRotator : MonoBehaviour {
	
	/// <summary>
	/// Degrees per second around the object's local up axis. A negative value reverses the spin.
	/// </summary>
	public float rotationSpeed = -80f;
	private Vector3 dir ;
	
	// Use this for initialization
	void Start () {
		dir = Vector3.up;
	}
	
	// Update is called once per frame
	void Update () {
		 transform.Rotate(dir, rotationSpeed * Time.deltaTime);		
	}
}
