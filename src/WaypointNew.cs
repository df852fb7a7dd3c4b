/*
 * Links a waypoint to its neighbours when it wakes. Unless manual is set, it casts rays along its
 * local axes, and every first hit tagged Node is stored in a fixed slot of possibleNodes. Traffic
 * nodes also schedule a repeating light check, and the Rigidbody's collision detection may be
 * switched off at the end.
 */
using UnityEngine;
public class WaypointNew : MonoBehaviour {
	public GameObject[] possibleNodes; //all the nodes this node leads to
	public bool manual = false; //if true, place waypoints manually, if false and lots of stopping and starting, check over lapping nodes
	public bool actionNode = false; //if true this node causes attention and investigation
    public bool VertNode = false;
    public bool trafficNode = false; //is this a traffic node for the lights
    public GameObject trafficLight; //the trafficlight game object
    public bool redLight; //if this is a redlight
    public float searchRange = 10f; //How far the waypoint searches for other nodes
    public bool noCollisions = true; //turn off the colission on the nodes

	void TrafficLightCheck(){
		redLight = trafficLight.GetComponent<TrafficLight>().redLight;
	}
	void Awake()
	{
		// InvokeRepeating finds TrafficLightCheck by name, first after 1 second and then every 5,
		// so renaming the method breaks this call without a compile error.
		if(trafficNode) //if it is a traffic node, make a light check every 5 seconds
		InvokeRepeating ("TrafficLightCheck", 1, 5);
		if(!manual) //if you are not placing waypoints manually
		{
            //calculate the vectors for collisions
			Vector3 fwd = transform.TransformDirection(Vector3.forward);
            // Directions come from the node's own rotation, so turning a node turns its search.
            Vector3 rgt = transform.TransformDirection(Vector3.right);
            Vector3 up = transform.TransformDirection(Vector3.up);
            //raycast collisions
            RaycastHit hit = new RaycastHit();
            //over lap array position assignment
            if (Physics.Raycast(transform.position, fwd, out hit, searchRange)
                //only nodes please
                && hit.transform.gameObject.tag == "Node")
            {
                // The line is drawn for one frame, and only in the Scene view.
                Debug.DrawLine(transform.position, hit.point, Color.red);
                // Slots are fixed by direction: 0 forward, 1 back, 2 right, 3 left, 4 up, 5 down.
                // possibleNodes therefore needs four entries, or six with VertNode, and a slot
                // with no hit keeps its inspector value.
                possibleNodes[0] = hit.transform.gameObject;
            }
            if (Physics.Raycast(transform.position, -fwd, out hit, searchRange)
                //only nodes please
                && hit.transform.gameObject.tag == "Node")
            {
                Debug.DrawLine(transform.position, hit.point, Color.red);
                possibleNodes[1] = hit.transform.gameObject;
            }
            if (Physics.Raycast(transform.position, rgt, out hit, searchRange)
                //only nodes please
                && hit.transform.gameObject.tag == "Node")
            {
                Debug.DrawLine(transform.position, hit.point, Color.red);
                possibleNodes[2] = hit.transform.gameObject;
            }
            if (Physics.Raycast(transform.position, -rgt, out hit, searchRange)
                //only nodes please
                && hit.transform.gameObject.tag == "Node")
            {
                Debug.DrawLine(transform.position, hit.point, Color.red);
                possibleNodes[3] = hit.transform.gameObject;
            }
            // Vertical neighbours are searched only on nodes marked VertNode.
            if (VertNode)
            {
                if (Physics.Raycast(transform.position, up, out hit, searchRange)
                    //only nodes please
                    && hit.transform.gameObject.tag == "Node")
                {
                    Debug.DrawLine(transform.position, hit.point, Color.red);
                    possibleNodes[4] = hit.transform.gameObject;
                }
                if (Physics.Raycast(transform.position, -up, out hit, searchRange)
                    //only nodes please
                    && hit.transform.gameObject.tag == "Node")
                {
                    Debug.DrawLine(transform.position, hit.point, Color.red);
                    possibleNodes[5] = hit.transform.gameObject;
                }
            }
		}
		// Collision detection is switched off only when noCollisions is false, and a Rigidbody
		// must then be present.
		if(!noCollisions)
			GetComponent<Rigidbody>().detectCollisions = false;
	}
}
