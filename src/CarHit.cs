/*
 * Kills the player when it enters this trigger. It plays a death sound and replaces the PLAYER
 * object with a ragdoll loaded from Resources by the player's name plus "1". The respawn pose from
 * the player's Char_TP is copied into the ragdoll's Restart, and a blood effect is attached. The
 * hit flag then blocks further kills until t passes 50 physics steps.
 */
using UnityEngine;

public class CarHit : MonoBehaviour 
{
	
	
	private bool hit;
	private int t;
	public Restart rest;
	public Char_TP charTP;
	public AudioClip deathA;
	
	void Awake()
	{
		hit = false;
		t = 0;
	}

	void FixedUpdate()
	{
		if(hit)
		{
			if(t > 50)
			{
				hit = false;
				t = 0;
			}
			else
				t++;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
        
		if(hit == false && other.name == "PLAYER")
		{
			GetComponent<AudioSource>().PlayOneShot(deathA);
			GameObject ragdoll = (GameObject)Instantiate(Resources.Load(""+ other.name + "1" , typeof(GameObject)));
			ragdoll.transform.position = new Vector3(other.transform.position.x , other.transform.position.y , other.transform.position.z);
			ragdoll.transform.eulerAngles = new Vector3(other.transform.eulerAngles.x, other.transform.eulerAngles.y, other.transform.eulerAngles.z);
			// The ragdoll takes the name PLAYER, so lookups by that name, such as the one in Hide,
			// find it next.
			ragdoll.name = "PLAYER";
			charTP = other.GetComponent<Char_TP>();
			rest = ragdoll.GetComponent<Restart>();
			rest.reP = charTP.reP;
			rest.reR = charTP.reR;
			rest.objname = ragdoll.name;
			
			GameObject blood = (GameObject)Instantiate(Resources.Load("WhiteBlood" , typeof(GameObject)));
			blood.transform.position = new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z);
            blood.transform.eulerAngles = new Vector3(other.transform.eulerAngles.x, other.transform.eulerAngles.y, other.transform.eulerAngles.z);
            blood.transform.parent = ragdoll.transform;
            
            Destroy(other.gameObject);
            hit = true;
		}
	}
	
}
