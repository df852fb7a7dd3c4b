/*
 * Completes the current mission when a collider whose tag equals tagName enters this trigger.
 */
using UnityEngine;

public class CheckQuestItem : MonoBehaviour {

    public string tagName;

	void OnTriggerEnter (Collider other)
    {
	    if(other.tag == tagName)
        {
            MainConroller.Instance.taskController.CompleteMission();
        }
	}
}
