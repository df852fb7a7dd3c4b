/*
 * Plays the death clip once when an object named PLAYER enters this trigger; hit blocks repeats
 * until PLAYER exits again.
 */
using UnityEngine;

public class ObjHit : MonoBehaviour {
	public AudioClip deathA;
	private bool hit;

	// Use this for initialization
	void Start () {
		hit = false;
	}
	
	void OnTriggerEnter(Collider other) {
		if (!hit && other.name == "PLAYER") {
			GetComponent<AudioSource>().PlayOneShot(deathA);
			hit = true;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.name == "PLAYER") {
			hit = false;
		}
	}
	

}
