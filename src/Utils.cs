/*
 * Static helpers that report network reachability and whether the first touch lies off any UI
 * element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Utils {
	public static bool IsInternetReachable() {
		return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static bool isNotTouchedOverGUI () {
		// Stays false when there are no touches, so no touch is never reported as a touch outside
		// the UI.
		bool isNotTouchedOverGUI = false;
		
		if (0 < Input.touches.Length) {
			Touch touch = Input.touches[0];
			
			isNotTouchedOverGUI = !EventSystem.current.IsPointerOverGameObject(touch.fingerId);
		}
		
		return isNotTouchedOverGUI;
	}
}
