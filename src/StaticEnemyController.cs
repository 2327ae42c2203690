using UnityEngine;

public class StaticEnemyController : EnemyController {

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}
		
	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}

	public override void Kill()
	{
		base.Kill();
	
		// Clears the box's reference before pooling, so the box no longer points at an enemy that
		// may be reused elsewhere.
		OnBox.StaticEnemy = null;
		gc.GetCache().PutObject(this.gameObject);
	}
}
