/*
 * An object pool for scene prefabs. Awake finds template objects by tag, deactivates them and
 * gives each tag an empty stack; boxes and box lines have their own typed stacks. A Get call pops
 * a pooled instance, or clones the template when the stack is empty, then activates it. A Put call
 * deactivates the object, pushes it back and moves it under cachedObjectsParent. Awake must run
 * before any Get call, because every lookup needs the templates registered there.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cache : MonoBehaviour {
	//LEVEL ASSETS
	private GameObject originalBox;
	private BoxController originalEmptyBoxController;
	private GameObject originalBoxLine;

	//INGAME ASSETS
	private Dictionary<string, Stack<GameObject>> cache = new Dictionary<string, Stack<GameObject>> ();
	/// <summary>
	/// Has the same keys as the cache dictionary. Each entry is the template that gets cloned when
	/// that tag's stack is empty.
	/// </summary>
	private Dictionary<string, GameObject> originals = new Dictionary<string, GameObject> ();
	public Transform cachedObjectsParent;
	private Stack<BoxController> boxes = new Stack<BoxController> ();
	private Stack<BoxLineController> lines = new Stack<BoxLineController> ();
	/// <summary>
	/// Holds the CHAR objects that have been handed out and not yet returned.
	/// </summary>
	public List<GameObject> activeLetters = new List<GameObject> ();
	
	/// <summary>
	/// AddEmtpyBoxOriginal must run before AddOriginal("EMPTY_BOX"). The later call deactivates the
	/// object it finds, and FindGameObjectWithTag only returns active objects. Each tag needs an
	/// active tagged object in the scene at this point.
	/// </summary>
	public void Awake () {
		AddBoxOriginal ();
		AddBoxLineOriginal ();
		AddEmtpyBoxOriginal ();

		AddOriginal ("EMPTY_BOX");
		AddOriginal ("SPRING");
		AddOriginal ("STATIC_ENEMY");
		AddOriginal ("STRAIGHT_LINE_ENEMY");
		AddOriginal ("H_LINE_ENEMY");
		AddOriginal ("GEM");
		AddOriginal ("COIN_1");
		AddOriginal ("COIN_2");
		AddOriginal ("COIN_3");
		AddOriginal ("CHAR");
		AddOriginal ("CHAR_STATIC");
		AddOriginal ("SHIELD");

		AddOriginal ("PUSH_LEFT");
		AddOriginal ("PUSH_RIGHT");

		AddOriginal ("BOMB");
		AddOriginal ("BOMB_EXPLOSION");

		AddOriginal ("COLLECT_SPLASH_1");
		AddOriginal ("COLLECT_SPLASH_2");
		AddOriginal ("COLLECT_SPLASH_3");

		AddOriginal ("ENEMY_DISINTEGRATE_ANIM");
		AddOriginal ("ITEM_DISINTEGRATE_ANIM");

		AddOriginal ("DISINTEGRATE_BOX_1");
		AddOriginal ("DISINTEGRATE_BOX_HOVER_1");
		AddOriginal ("DISINTEGRATE_BOX_2");
		AddOriginal ("DISINTEGRATE_BOX_HOVER_2");
		AddOriginal ("DISINTEGRATE_BOX_3");
		AddOriginal ("DISINTEGRATE_BOX_HOVER_3");
		AddOriginal ("DISINTEGRATE_BOX_4");
		AddOriginal ("DISINTEGRATE_BOX_HOVER_4");
		AddOriginal ("DISINTEGRATE_BOX_5");
		AddOriginal ("DISINTEGRATE_BOX_HOVER_5");
	}

	//LEVEL ASSETS
	private void AddBoxOriginal () {
		// The template stays in the scene, inactive, and GetBox clones it.
		originalBox = GameObject.FindGameObjectWithTag ("BOX");
		originalBox.SetActive (false);
	}

	private void AddEmtpyBoxOriginal () {
		// This object is neither deactivated nor pooled. GetEmptyBox hands out this single shared
		// controller.
		originalEmptyBoxController = GameObject.FindGameObjectWithTag ("EMPTY_BOX").GetComponent<BoxController>();
		originalEmptyBoxController.Init ();
	}
	
	private void AddBoxLineOriginal () {
		originalBoxLine = GameObject.FindGameObjectWithTag("BOX_LINE");
		originalBoxLine.SetActive(false);
	}
	
	/// <summary>
	/// Only new clones get Init, and they get it once. Both new and reused boxes get Reset before
	/// they are activated.
	/// </summary>
	public BoxController GetBox () {
		BoxController b;
		if (0 == boxes.Count) {
			b = Instantiate (originalBox).GetComponent<BoxController> ();
			b.Init ();
		} else {
			b = boxes.Pop ();
		}
		b.Reset ();
		b.gameObject.SetActive (true);
		return b;
	}
	
	public void PutBox (BoxController bc) {
		bc.RemoveExtraStuff ();
		// A fall-through box is deactivated but not pushed, so it leaves the pool and a later
		// GetBox clones a fresh box.
		if (!bc.isFallTrough) {			
			boxes.Push (bc);
		}
		bc.onLine = null;
		bc.gameObject.SetActive (false);
		// Parks the inactive box outside the level hierarchy.
		bc.transform.parent = cachedObjectsParent;
	}

	public BoxController GetEmptyBox () {
		return originalEmptyBoxController;
	}

	/// <summary>
	/// Unlike GetBox, this does not call Init or Reset.
	/// </summary>
	public BoxLineController GetBoxLine () {
		BoxLineController blc;
		if (0 == lines.Count) {
			blc = Instantiate (originalBoxLine).GetComponent<BoxLineController>();
		} else {
			blc = lines.Pop ();
		}
		blc.gameObject.SetActive (true);
		return blc;
	}
	
	public void PutBoxLine (BoxLineController blc) {
		// A disintegrating line is neither pooled nor deactivated here.
		if (!blc.IsDisintigrating) {			
			lines.Push (blc);
			blc.gameObject.SetActive (false);
		}
	}
	
	//INGAME ASSETS
	
	private void AddOriginal (string tag) {
		GameObject go = GameObject.FindGameObjectWithTag (tag);
		go.SetActive (false);
		originals.Add (tag, go);
		Stack<GameObject> objects = new Stack<GameObject> ();
		cache.Add (tag, objects);
	}

	/// <summary>
	/// The tag must have been registered in Awake, or the dictionary indexer throws. Fresh clones
	/// are parented under this Cache, and reused ones stay under cachedObjectsParent. Position and
	/// rotation are reset, so callers place the object after getting it.
	/// </summary>
	public GameObject GetObject (string tag) {
		Stack<GameObject> objects = cache [tag];			
		GameObject go;
		if (0 == objects.Count) {
			go = Instantiate (originals [tag]);
			go.transform.parent = transform;
		}else {
			go = objects.Pop ();
		}
		go.SetActive (true);
		
		go.transform.position = Vector3.zero;
		go.transform.rotation = Quaternion.identity;
		
		if (tag.Equals ("CHAR")) {
			activeLetters.Add (go);
		}
		
		return go;
	}
	
	/// <summary>
	/// The object goes back onto the stack for its own current tag.
	/// </summary>
	public void PutObject (GameObject go) {				
		if (go.tag.Equals ("CHAR")) {
			activeLetters.Remove (go);
		}
		if (!cache.ContainsKey (go.tag)) {
			print ("Key: " + go.tag + " not found in the dictionary!!!");
		}
		Stack<GameObject> objects = cache [go.tag];			
		objects.Push (go);
		go.SetActive (false);
		go.transform.parent = cachedObjectsParent;
	}
}
