/*
 * Culls objects tagged Men by distance. Each frame those farther than 20 units from the PLAYER
 * object are deactivated and the rest are activated. While no player exists, it keeps searching by
 * name and hides them all.
 */
using UnityEngine;

public class Hide : MonoBehaviour {



	public static GameObject[] men;
	private float distanceMin;
	private GameObject target;
	
	void Start ()
	{
		distanceMin = 20;
		target = GameObject.Find("PLAYER");
		men = GameObject.FindGameObjectsWithTag("Men");
	}

	
	void Update ()
	{
		float distance = 0;

		if(target != null)
		{
			for(int i = 0; i < men.Length; i++)
			{
				distance = Vector3.Distance(target.transform.position, men[i].gameObject.transform.position);
				if(distance > distanceMin)
				{
					men[i].gameObject.SetActive(false);
				}
				else
				{
					men[i].gameObject.SetActive(true);
				}
			}
		}
		else
		{
			target = GameObject.Find("PLAYER");
			for(int i = 0; i < men.Length; i++)
			{
				men[i].gameObject.SetActive(false);
			}
		}
	}
}
