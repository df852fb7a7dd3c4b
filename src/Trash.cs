/*
 * Caches its Animator at start and sets the AttackDown trigger again every frame.
 */
using UnityEngine;

public class Trash : MonoBehaviour {

    Animator anim;

    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
    }

	void Update ()
    {
        anim.SetTrigger("AttackDown");
    }
}
