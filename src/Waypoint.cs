/*
 * Marks a hidden node in the walker network. In Awake it hides its renderer and can poll a
 * TrafficLight to mirror its redLight. Unless manual, it fills possibleNodes by raycasting along
 * its local axes for Node-tagged objects, which AI then picks from.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
	public GameObject[] possibleNodes ;
	public float searchRange =10f;
	public bool manual;
	public bool actionNode;
	public bool VertNode;
	public bool trafficNode;
	public GameObject trafficLight;
	public bool redLight;
	public bool noCollisions = true;
	
	void TrafficLightCheck () {
		if(trafficLight.GetComponent<TrafficLight>().redLight){
		redLight = true;
	}
	if(!trafficLight.GetComponent<TrafficLight>().redLight){
		redLight = false;
	}}
	
	void Awake () {
		gameObject.GetComponent<Renderer>().enabled =false;
		if(trafficNode){
			// First copy comes after 1 second, then every 5, so redLight can lag the light by up
			// to 5 seconds.
			InvokeRepeating("TrafficLightCheck", 1, 5);
		}
		if(!manual){
			// Calculate the heading
			Vector3 fwd = transform.TransformDirection(Vector3.forward);
			Vector3 right = transform.TransformDirection(Vector3.right);
			Vector3 up = transform.TransformDirection(Vector3.up);
			RaycastHit hit = new RaycastHit();			
			// Each direction owns a fixed slot: forward 0, back 1, right 2, left 3, and with
			// VertNode up 4 and down 5. A slot is written only if the array is long enough, and a
			// miss leaves the inspector value in place.
			if (Physics.Raycast(transform.position,fwd,out hit, searchRange))		
			{if(hit.transform.gameObject.tag == "Node"){				
				Debug.DrawLine (transform.position,hit.point,Color.red);		
				if(possibleNodes.Length>0){possibleNodes[0] = hit.transform.gameObject;}				
			}}	
			if (Physics.Raycast(transform.position,-fwd,out hit, searchRange))		
			{if(hit.transform.gameObject.tag == "Node"){				
				Debug.DrawLine (transform.position,hit.point,Color.red);		
				if(possibleNodes.Length>1){possibleNodes[1] = hit.transform.gameObject;}				
			}}	
			if (Physics.Raycast(transform.position,right,out hit, searchRange))		
			{if(hit.transform.gameObject.tag == "Node"){				
				Debug.DrawLine (transform.position,hit.point,Color.red);		
				if(possibleNodes.Length>2){possibleNodes[2] = hit.transform.gameObject;}				
			}}	
			if (Physics.Raycast(transform.position,-right,out hit, searchRange))		
			{if(hit.transform.gameObject.tag == "Node"){				
				Debug.DrawLine (transform.position,hit.point,Color.red);		
				if(possibleNodes.Length>3){possibleNodes[3] = hit.transform.gameObject;}				
			}}
			if(VertNode){		
				if (Physics.Raycast(transform.position,up,out hit, searchRange))		
				{if(hit.transform.gameObject.tag == "Node"){				
					Debug.DrawLine (transform.position,hit.point,Color.red);		
					if(possibleNodes.Length>4){possibleNodes[4] = hit.transform.gameObject;}				
				}}	
				if (Physics.Raycast(transform.position,-up,out hit, searchRange))		
				{if(hit.transform.gameObject.tag == "Node"){				
					Debug.DrawLine (transform.position,hit.point,Color.red);		
					if(possibleNodes.Length>5){possibleNodes[5] = hit.transform.gameObject;}				
				}}
			}	
		
	
		}
		if(!noCollisions){
			
			// Runs only when noCollisions is unset, turning off collision detection on the
			// attached Rigidbody.
			GetComponent<Rigidbody>().detectCollisions = false;	
		}
	}
}
