/*
 * Plays a half-second particle burst drawn in the player sorting layer, then returns its
 * GameObject to the Cache found on the GameController-tagged object.
 */
using UnityEngine;

public class BombExplosion : MonoBehaviour {

    public ParticleSystem ps;

    private float life;

    public void Explode() {
        life = 0.5f;
        ps.GetComponent<Renderer>().sortingOrder = 1;
        ps.GetComponent<Renderer>().sortingLayerName = "player";
        ps.Clear();
        ps.Play();
    }

    public void Update() {
        life -= Time.deltaTime;
        if(0f >= life) {
            Die();
        }
    }

    private void Die() {
        GameObject.FindGameObjectWithTag("GameController").GetComponent<Cache>().PutObject(gameObject);
    }
}
