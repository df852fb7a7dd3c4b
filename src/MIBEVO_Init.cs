/*
 * On awake, switches on AMenu's static debugRaycast flag before play.
 */
using UnityEngine;

public class MIBEVO_Init : MonoBehaviour {
	public bool test_ads;
	
	void Awake () {
		AMenu.debugRaycast = true;
	}
}
