/*
 * When a collider tagged Player enters this trigger, it shows an ad at once.
 */
using UnityEngine;

public class lovushka : MonoBehaviour {


    void OnTriggerEnter(Collider pl)
            {
                if (pl.tag == "Player") { MIBEVO_Show.Instance.ShowNow(); }
            }
}
