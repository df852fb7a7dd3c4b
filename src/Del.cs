/*
 * Plays deathA once on start and destroys its object after 101 physics steps.
 */
using UnityEngine;

public class Del : MonoBehaviour 
{
	private int t;
    public AudioClip deathA;
	
	void Start()
	{
		t = 0;
        GetComponent<AudioSource>().PlayOneShot(deathA);
    }
	
	void FixedUpdate()
	{
		t++;
		if(t > 100)
		{
			
			Destroy(gameObject);
		}
	}
}
