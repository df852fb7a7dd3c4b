/*
 * Turns a pedestrian into a ragdoll when the player touches it, awarding 10 score. The pose
 * recorded in Start is passed to the ragdoll's Respavn as the respawn point, along with this
 * object's name. The ragdoll replaces this object in Hide.men, so distance culling keeps tracking
 * it.
 */
using UnityEngine;

public class CharHit : MonoBehaviour 
{
	private Vector3 reP;
	private Vector3 reR;
	public Respavn res;
	
	void Start()
	{
		reP = transform.position;
		reR = transform.eulerAngles;
	}

	void OnTriggerEnter(Collider other)
	{
		
		if(other.name == "PLAYER")
		{
			
			Control.score += 10;
			
			GameObject ragdoll = (GameObject)Instantiate(Resources.Load(""+ name + "1" , typeof(GameObject)));
			ragdoll.transform.position = new Vector3(transform.position.x , transform.position.y , transform.position.z);
			ragdoll.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
			res = ragdoll.GetComponent<Respavn>();
			res.reP = reP;
			res.reR = reR;
			res.objname = this.name;

			GameObject blood = (GameObject)Instantiate(Resources.Load("WhiteBlood" , typeof(GameObject)));
			// Blood spawns 1.6 units above the pivot and is then parented to the ragdoll, so it
			// moves and is destroyed with it.
			blood.transform.position = new Vector3(transform.position.x, transform.position.y + 1.6f, transform.position.z);
			blood.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
			blood.transform.parent = ragdoll.transform;
			
			for(int i = 0; i < Hide.men.Length; i++)
			{
				if(gameObject == Hide.men[i])
				{
					Hide.men[i] = ragdoll;
				}
			}
			
			Destroy(gameObject);
			
			
		}
	}
}
