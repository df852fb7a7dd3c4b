/*
 * Writes value to the animator's switch integer parameter every frame.
 */
using UnityEngine;

public class TestAnim : MonoBehaviour {

	public Animator animator;
	public int value = 1;
	// Use this for initialization
	void Start () 
    {
        
	}
	
	void Update () 
    {
        animator.SetInteger("switch", value);
	}
}
