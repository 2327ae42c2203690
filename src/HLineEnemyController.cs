/*
 * Drives an enemy that hops back and forth along its own line of boxes, turning round when the
 * next box in its direction falls through, and mirrors its sprite so it faces the way it moves.
 */
using UnityEngine;

public class HLineEnemyController : DynamicEnemyController {

    private bool jumpLeft = true;

    public override void Start() {
        base.Start();
    }

    // Update is called once per frame
    public override void Update () {
        base.Update();
        // When the box ahead is fall-through, the enemy turns and tries the other side once; if
        // that side is also fall-through, it stays put this frame and tries again on a later one.
        if (gc.IsPlaying && gameObject.activeSelf && mustJump) {
            BoxController nextJumpBox = onLine.linesController.JumpHorizontalBox(this, jumpLeft);
            if (nextJumpBox.isFallTrough) {
                jumpLeft = !jumpLeft;
                Flip();
                nextJumpBox = onLine.linesController.JumpHorizontalBox(this, jumpLeft);
            }

            if (!nextJumpBox.isFallTrough) {
                Attack();
                JumpTo(nextJumpBox);
            }
        }
    }

    public void SetRight() {
        jumpLeft = false;
        // A negative x scale means facing right and a positive one facing left; Flip only negates
        // the sign, so these setters set the sign that later flips keep in step with jumpLeft.
        spriteBody.transform.localScale = new Vector3(-Mathf.Abs(spriteBody.transform.localScale.x), spriteBody.transform.localScale.y, spriteBody.transform.localScale.z);
    }

    public void SetLeft() {
        jumpLeft = true;
        spriteBody.transform.localScale = new Vector3(Mathf.Abs(spriteBody.transform.localScale.x), spriteBody.transform.localScale.y, spriteBody.transform.localScale.z);
    }

    private void Flip() {
        spriteBody.transform.localScale = new Vector3(-spriteBody.transform.localScale.x, spriteBody.transform.localScale.y, spriteBody.transform.localScale.z);
    }

    public override void ResetEnemy() {
        base.ResetEnemy();
    }
}
