/*
 * Each frame moves the camera onto the object named PLAYER and eases its yaw toward the target's,
 * dropping pitch and roll.
 */
using UnityEngine;

public class MainCam : MonoBehaviour {
	public GameObject target;

	void Update () {
		if (target == null) {
			target = GameObject.Find("PLAYER");
		}
	
		transform.position = target.transform.position;
		transform.rotation = Quaternion.Slerp (transform.rotation, target.transform.rotation, 0.2f);
		transform.eulerAngles = new Vector3 (0f, transform.eulerAngles.y, 0f);

	}
}
