/*
 * Represents one box in a line of boxes: it can carry one collectable, one extra, one static enemy
 * and a list of dynamic enemies, each reparented to the box and centered on it when assigned.
 * BoxLineController fills boxes from the Cache and sets onLine and onPos. Collectables and extras
 * go back to the Cache when removed, with a disintegration effect when cleared by
 * RemoveExtraStuff. Activate and Reset switch between an animated child and a static one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BoxController : MonoBehaviour {

    public int rnum;
    public float hsize = 0.64f;
    public bool isFallTrough;

    /// <summary>
    /// Shared by all boxes and looked up lazily on first use.
    /// </summary>
    private static Cache cache;

    public Animator anim;
    public GameObject goanim;
    public GameObject gostatic;

    private List<GameObject> dynamicEnemies = new List<GameObject>();
    private BoxLineController _ol;
    private bool isActivated;

    // enemies, collectables, extras
    public int staticEnemiesCount = 0;
    /// <summary>
    /// Like the other public counts, this is rewritten from the actual state in each Update, so
    /// within a frame it can lag behind changes.
    /// </summary>
    public int dynamicEnemiesCount = 0;
    public int collectablesCount = 0;
    public int extrasCount = 0;

    private GameObject _collectable;
    private GameObject _extra;

    private StaticEnemyController _staticEnemy;

    public BoxLineController onLine {
        get {
            return _ol;
        }
        set {
            // A line can only be set on a box that has none, or cleared with null; a box tagged
            // EMPTY_BOX is exempt. A rejected assignment just prints a message.
            if(null != _ol && value != null && !"EMPTY_BOX".Equals(gameObject.tag)) {
                print("on line is not null!!!");
            } else {
                _ol = value;
            }
        }
    }

    public int onPos { get; set; }

    public void Update() {
        staticEnemiesCount = null == StaticEnemy ? 0 : 1;
        dynamicEnemiesCount = DynamicEnemiesCount();
        collectablesCount = null == Collectable ? 0 : 1;
        extrasCount = null == Extra ? 0 : 1;
    }

    public bool HasDynamicEnemies() {
        return 0 < this.dynamicEnemies.Count;
    }

    public int DynamicEnemiesCount() {
        return this.dynamicEnemies.Count;
    }

    public GameObject DynamicEnemyAt(int pos) {
        return dynamicEnemies[pos];
    }

    public void AddDynamicEnemy(GameObject go) {
        this.dynamicEnemies.Add(go);
        go.transform.parent = transform;
        go.transform.localPosition = Vector2.zero;
        // Gives the enemy a back-reference to this box.
        go.GetComponent<DynamicEnemyController>().SetOnBox(this);
    }

    public bool RemoveDynamicEnemy(GameObject go) {
        // Unparents the object even when it is not in the list; in that case the return value is
        // false.
        go.transform.parent = null;
        return this.dynamicEnemies.Remove(go);
    }

    public GameObject Collectable {
        get {
            return _collectable;
        }
        set {
            // Assigning null only drops the reference and leaves the old object's parent
            // unchanged, which is why RemoveExtras and RemoveCollectable return the object to the
            // cache first.
            _collectable = value;
            if (null != _collectable) {
                _collectable.transform.parent = transform;
                _collectable.transform.localPosition = Vector2.zero;
            }
        }
    }

    public GameObject Extra {
        get {
            return _extra;
        }
        set {
            _extra = value;
            if (null != _extra) {
                _extra.transform.parent = transform;
                _extra.transform.localPosition = Vector2.zero;
            }
        }
    }

    public StaticEnemyController StaticEnemy {
        get {
            return _staticEnemy;
        }
        set {
            _staticEnemy = value;
            if (null != _staticEnemy) {
                StaticEnemy.OnBox = this;
                _staticEnemy.transform.parent = transform;
                _staticEnemy.transform.localPosition = Vector2.zero;
            }
        }
    }

    public void Init() {
        // Random.Range with ints excludes the upper bound, so rnum runs from 0 to int.MaxValue -
        // 1.
        rnum = UnityEngine.Random.Range(0, int.MaxValue);
    }

    public bool HasExtra() {
        return null != Extra;
    }

    public bool HasCollectable() {
        return null != Collectable;
    }

    public bool HasStaticEnemy() {
        return null != StaticEnemy;
    }

    public void RemoveExtraStuff() {

        if(HasExtra()) {
            // The effect is positioned from the item before the item goes back to the cache.
            PlayItemDisintegrationAnimation(Extra);
        }
        RemoveExtras();
        if(HasCollectable()) {
            PlayItemDisintegrationAnimation(Collectable);
        }
        RemoveCollectable();

        KillEnemies();
    }

    
    private void PlayItemDisintegrationAnimation(GameObject go) {
        GameObject disint = GetCache().GetObject("ITEM_DISINTEGRATE_ANIM");
        disint.transform.position = go.transform.position; 
        DisintegrateAnimationController dcc = disint.GetComponent<DisintegrateAnimationController>();
        dcc.PlayAnim();
    }

    public void KillEnemies() {
        // Walks backwards so the loop stays valid if Kill removes the enemy from this list.
        for(int i = dynamicEnemies.Count - 1; 0 <= i; --i) {
            dynamicEnemies[i].GetComponent<DynamicEnemyController>().Kill();
        }
        if (HasStaticEnemy()) {
            StaticEnemy.Kill();
        }
    }
    
    private void RemoveExtras() {
        if (HasExtra()) {
            GetCache().PutObject(Extra);
            Extra = null;
        }
    }

    private void RemoveCollectable() {
        if (HasCollectable()) {
            GetCache().PutObject(Collectable);
            Collectable = null;
        }
    }

    public void CollectCollectable() {
        RemoveCollectable();
    }


    public void Activate() {
        this.isActivated = true;
        goanim.SetActive(true);
        // The Animator is fetched from goanim the first time it is needed.
        if (null == anim) {
            anim = goanim.GetComponent<Animator>();
        }
        gostatic.SetActive(false);
        anim.SetBool("Reset", false);
        anim.SetTrigger("Activate");
    }

	public void Reset() {
        // Prints the child count when it is not two, for example when an item or enemy is still
        // parented to the box.
        if(transform.childCount != 2) {
            print("children: " + transform.childCount);
        }
        goanim.SetActive(false);
        gostatic.SetActive(true);
        isActivated = false;
    }

    private Cache GetCache() {
        if (null == cache) {
            cache = GameObject.FindGameObjectWithTag("GameController").GetComponent<Cache>();
        }
        return cache;
    }

    public bool IsActivated() {
        return isActivated;
    }
}
