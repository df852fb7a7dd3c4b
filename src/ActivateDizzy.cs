using UnityEngine;
using System.Collections;

public class ActivateDizzy : MonoBehaviour
{
	public PlayerDizzyEffect dizzy;

	void OnTriggerEnter(Collider other)
	{
		if (other.name == "PLAYER") {
			// Dizziness lasts 2 minutes; the pickup reappears after 4 minutes, so it is never
			// collectable while still dizzy.
			dizzy.TurnOnDizzyTimer (2f * 60f);

			// The coroutine runs on the dizzy effect, because deactivating this object would end it.
			dizzy.StartCoroutine (RessurectItem (2f * 2f * 60f));
			gameObject.SetActive (false);

			//Mission (dizzy mushroom)
			MainConroller.Instance.taskController.IncrementItem (ItemType.Mushroom);
		}
	}

	IEnumerator RessurectItem(float seconds)
	{
		yield return new WaitForSeconds (seconds);
		gameObject.SetActive (true);
	}
}
