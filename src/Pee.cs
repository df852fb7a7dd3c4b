/*
 * Shows a pee button while an object named PLAYER is inside this trigger. Pressing it plays the
 * pee sound, shows particles and counts a peeing task item. About 2.48 seconds later the particles
 * hide and the current mission is completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pee : MonoBehaviour
{
    public GameObject peeButton;
    public GameObject peeParticles;

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.name == ("PLAYER"))
        {
            peeButton.SetActive(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.name == ("PLAYER"))
        {
            peeButton.SetActive(false);
        }
    }

    public void PlayerPee()
    {
        AudioM.PlaySound("pee");
        peeParticles.SetActive(true);
        MainConroller.Instance.taskController.IncrementItem(ItemType.Peeing);
        StartCoroutine(StopPeeing());
    }

    IEnumerator StopPeeing()
    {
        yield return new WaitForSeconds(2.48f);
        peeParticles.SetActive(false);
        MainConroller.Instance.taskController.CompleteMission();
    }
}
