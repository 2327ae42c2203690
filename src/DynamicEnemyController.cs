/*
 * An enemy that hops between boxes. Update counts time while the enemy is within START_ON_DISTANCE
 * lines of the player, and after WAIT_TIME it sets mustJump. JumpTo and ResetEnemy clear that
 * flag. The Jumping coroutine moves the enemy along an arc; halfway through, it moves the enemy's
 * registration from the old box to the target and reports the arrival to GameController. If the
 * target falls through or is inactive, or the enemy is dying, the enemy is returned to the Cache.
 */
using UnityEngine;
using System.Collections;

public class DynamicEnemyController : EnemyController {
    public GameObject spriteBody;
    float watingTime = 0f;
    const float WAIT_TIME = 0.5f;
    const float SIMPLE_JUMP_TIME = 0.2f;
    const int START_ON_DISTANCE = 8;

    const float MIN_HOP_HEIGHT = 0.2f;
    protected bool mustJump = false;
    protected EnemyState enemyState = EnemyState.OnBox;

    /// <summary>
    /// The line holding the current box, copied from the box in SetOnBox and used for the distance
    /// check.
    /// </summary>
    public BoxLineController onLine {
        set;
        get;
    }

    protected enum EnemyState {
        OnBox,
        InJump
    }

    private Vector3 localPosition = Vector3.zero;	

    // Use this for initialization
    public override void Start () {
        base.Start();
	}

	// Update is called once per frame
	public override void Update () {
        base.Update();
        if (gc.IsPlaying) { 
            switch (enemyState) {
                case EnemyState.OnBox:
                    if (START_ON_DISTANCE >= GetDistToPlayer()) {
                        watingTime += Time.deltaTime;
                        if (WAIT_TIME < watingTime) {
                            mustJump = true;
                        }
                    }                                        
                    break;
                case EnemyState.InJump:
                    break;            
            }            
        }
	}

    private int GetDistToPlayer () {
        return onLine.GetLinePos() - onLine.linesController.PlayerOnLine;
    }

    public void SetOnBox (BoxController bc) {        
        OnBox = bc;
        onLine = bc.onLine;

        enemyState = EnemyState.OnBox;
    }

    public void JumpTo(BoxController to) {
        mustJump = false;
        // Every jump lasts 0.2 s.
        float s = SIMPLE_JUMP_TIME;

        am.PlayEnemyJump ();
        StartCoroutine(Jumping(to, s));
    }

    IEnumerator Jumping(BoxController target, float time) {
        if (null == target) {
            print("target is null!!!");
            yield break;
        }
        enemyState = EnemyState.InJump;
        Vector2 start = transform.position;
        float i = 0.0f;
        float rate = 1.0f / time;
        // The hop height is half the vertical gap, with a minimum of 0.2; a 1.0 vertical gap gives
        // a 0.5 hop.
        float hopHeight = Mathf.Max(MIN_HOP_HEIGHT, Mathf.Abs(target.transform.position.y - start.y) * 0.5f);
        bool isMovedToTheNewLocation = false;
        while (i < 1.0f) {
            // While the game is not playing, i does not advance, so the jump pauses and resumes
            // later.
            if (gc.IsPlaying) {
                if (IsDying) {
                    break;
                }
                // The handover runs once, past the midpoint. It is skipped when the target falls
                // through, is inactive or the enemy is dying.
                if (!isMovedToTheNewLocation && i > 0.5f) {
                    isMovedToTheNewLocation = true;

                    if (!target.isFallTrough && !IsDying && target.gameObject.activeSelf) {
                        InJumpMoveToTarget(target);
                    }                    
                }
                i += Time.deltaTime * rate;
                // sin(PI * i) is 0 at both ends and peaks at the middle, which makes the arc.
                float sin = Mathf.Sin(Mathf.PI * i);
                float height = sin * hopHeight;
                transform.position = Vector2.Lerp(start, target.transform.position, i) + Vector2.up * height;
                // Keeps the local x and y but writes z from a field that stays zero.
                localPosition.x = transform.localPosition.x;
                localPosition.y = transform.localPosition.y;

                transform.localPosition = localPosition;
            }
            yield return null;
        }
        // Runs after the jump ends or breaks off because the enemy is dying. A fall-through target
        // box is returned to the pool by its tag.
        if (target.isFallTrough || IsDying || !target.gameObject.activeSelf) {
            if (target.isFallTrough) {
                gc.GetCache().PutObject(target.gameObject);
            }
            FallDownAndDie();
        }        
    }

    void InJumpMoveToTarget (BoxController target) {
        ResetEnemy();
        OnBox.RemoveDynamicEnemy(gameObject);
        OnBox = target;
        OnBox.AddDynamicEnemy(gameObject);
        gc.DynamicEnemyArivedAt(OnBox);
        SetOnBox(OnBox);
    }

    /// <summary>
    /// The base Kill spawns the disintegrate effect. The enemy itself is unregistered and pooled
    /// right away.
    /// </summary>
    public override void Kill() {
        base.Kill ();
        OnBox.RemoveDynamicEnemy(gameObject);
        FallDownAndDie();        
    }

    void FallDownAndDie() {
        OnBox.RemoveDynamicEnemy(gameObject);        
        gc.GetCache().PutObject(gameObject);        
        ResetEnemy();
    }

    /// <summary>
    /// Resets the rotation, then turns 180 degrees around y to mirror the sprite.
    /// </summary>
    public void FaceLeftDir (bool left) {
        spriteBody.transform.rotation = Quaternion.identity;
        if (left) {
            spriteBody.transform.Rotate(Vector3.up, 180);            
        }
    }

    public override void ResetEnemy () {        
        base.ResetEnemy();
        enemyState = EnemyState.OnBox;
        mustJump = false;
        watingTime = 0f;        
    }
}
