/*
 * When a Bot- or Men-tagged collider enters, pauses the parent CarAI through StopAndGo(4).
 */
using UnityEngine;

public class BotStop : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bot" || other.tag == "Men")
            gameObject.GetComponentInParent<CarAI>().StopAndGo(4);
    }
}
