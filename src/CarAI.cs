/*
 * Drives a car along a waypoint network. Awake collects the children of Way as nodes, snaps
 * curNode to the nearest one and sets the speeds. Each Update turns toward curNode and moves
 * forward until it is within 3 units, may pause there, and then picks a random next node. Speed is
 * restored through defSpeed: whenever speed differs from defSpeed, MoveCar sets it back after 2
 * seconds. The isOn, on and playerCloseToCar flags halt movement. Kinuli turns the car into a
 * thrown object that hides itself on its first trigger contact with anything that is not a
 * vehicle.
 */
using UnityEngine;
using System.Collections;
public class CarAI : MonoBehaviour {

	public float citySpeed;
	public float highWaySpeed;

	public GameObject ragdoll;

	public GameObject[] possibleNodes;
	public GameObject curNode;
	public GameObject preNode;
	private GameObject newNode;
	public string Action = "idle";
	public string Walk = "walk";
	public string Run = "run";

	public bool doesActions;
	public bool dontBackTrack;
	public bool dontDestroy;

	/// <summary>
	/// Given in units per second, since it is multiplied by Time.deltaTime in Update.
	/// </summary>
	public float speed = 0.04f;
	public float damping = 6;
	
	private float defSpeed;

	private bool waitForMove;

	private CarAI trafficCar;
	public bool playerCloseToCar;
	
	public bool inCity= true;

	public bool doesAnimations = true;

	private BoxCollider carCollider;
	
	public bool isOn = true;
	public bool on = true;
	
	private Rigidbody rb;
	public GameObject Way;
	private GameObject[] nodes;
	public GameObject zadCar;
	public bool onfire;
	public GameObject explosionPrefab;
    private Rigidbody[] rbmass;
	
	public event System.Action<CarAI> OnDestroy;
	public event System.Action<CarAI> OnDetached;
	public event System.Action<CarAI> OnAttached;


    public bool isDestr;

    public bool OnFire;
    /// <summary>
    /// Way must be assigned and have waypoint children; a curNode already set is kept as it is.
    /// </summary>
    public void Awake()
    {
        nodes = new GameObject[Way.transform.childCount];
        for (int i = 0; i < Way.transform.childCount; i++)
        {
            nodes[i] = Way.transform.GetChild(i).gameObject;
        }

        if (curNode == null)
        {
            curNode = FindStartNode();
        }
        // UpdateSpeeds returns early when isOn is false, which leaves defSpeed at 0.
        UpdateSpeeds(true);
        rb = GetComponentInChildren<Rigidbody>();
     
    }
	
	void SetBox()
	{
		carCollider.enabled = true;
	}
	public void StopCar()
	{
		defSpeed = 0;
		speed = 0;
	}
	
	public void StartCar()
	{
        // While onfire is set by FireStop, starting is put off: the car stops and tries again
        // after 2 seconds, repeating until the flag clears.
        if (!onfire)
        {
            UpdateSpeeds(true);
        }
        else
            StartCoroutine (StopAndGoCar (2));
    }

    /// <summary>
    /// Runs only when the car is moving and has a nonzero default speed, so a pause is not stacked
    /// on a car that has already stopped.
    /// </summary>
    public void StopAndGo (float time)
	{
		if(speed!=0&&defSpeed!=0)
		StartCoroutine (StopAndGoCar (time));
	}

	IEnumerator StopAndGoCar(float time) 
	{
		StopCar ();
		yield return new WaitForSeconds (time);
		StartCar ();
	}

	public void FireStop(float time)
	{
		StartCoroutine (fireStopAndGo (time));	
	}
	IEnumerator fireStopAndGo(float time) 
	{
		onfire = true;
	
		yield return new WaitForSeconds (time);
		onfire = false;

	}
	
	public void Update()
	{
		if (OnFire) 
		{
		
		}
	
		if (isOn == false)
			return;
        if (!on)
            return;

        // Only speed is zeroed here; once the flag clears, the check below restores defSpeed after
        // 2 seconds.
        if (playerCloseToCar)
        {
            speed = 0;
            return;
        }


		// waitForMove allows one MoveCar at a time. A DoAction pause sets speed to 0, which
		// MoveCar sets back to defSpeed after about 2 seconds; the later speed = 2 is again reset
		// 2 seconds after that.
		if (speed!=defSpeed&&!waitForMove) 
		{
			waitForMove=true;
			StartCoroutine (MoveCar());
		}
		
		if(curNode == null)
		{
			gameObject.SetActive(false);
			return;
		}
		

		Quaternion rotation = Quaternion.LookRotation(curNode.transform.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
					
		// The car counts as arrived within 3 units, and Translate works in local space, so forward
		// follows the current heading.
		if(Vector3.Distance(curNode.transform.position, transform.position) > 3)
		{
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
		
		}
		else
		{
			if(doesActions && curNode.GetComponent<WaypointNew>().actionNode)
			{
				
				StartCoroutine(DoAction());
			}
			// An action node that is also a red-light node starts two separate DoAction
			// coroutines.
			if(curNode.GetComponent<WaypointNew>().trafficNode && curNode.GetComponent<WaypointNew>().redLight)
			{
				StartCoroutine(DoAction());
			}
			
			// Clearing newNode afterwards lets the loop in FindNewNode start fresh next time,
			// because it only draws while newNode is null.
			curNode = FindNewNode();
			newNode = null;
		}
		if(curNode == null)
		{
			return;
		}
		
	}

	/// <summary>
	/// Returns true if any hit other than this car is a trigger tagged Car; otherwise it returns
	/// the obstacle value that was passed in.
	/// </summary>
	bool FindObstacle(RaycastHit[] hits, bool obstacle)
	{
		foreach (RaycastHit hit in hits)
		{
			if (hit.transform != this.transform)
				if (hit.collider.isTrigger)
					if (hit.collider.CompareTag("Car")) {
						obstacle = true;
                    
					}
				
				
		}
		return obstacle;
	}
	
	IEnumerator MoveCar()
	{
		yield return new WaitForSeconds(2);
		waitForMove = false;
		speed = defSpeed;

	}
	public void UpdateSpeeds(bool inCityNow)
	{
		if(isOn == false)
			return;
		inCity = inCityNow;
		
		if(inCity)
			defSpeed = citySpeed;
		else
			defSpeed = highWaySpeed;
		
		speed = defSpeed;
	}
	
	/// <summary>
	/// Makes up to 10 random picks. If dontBackTrack is set and preNode is the only option, it
	/// returns null, and the next Update then deactivates the car. On success, preNode becomes the
	/// node just reached.
	/// </summary>
	public GameObject FindNewNode()
	{
		int count = 10;
		possibleNodes = curNode.GetComponent<WaypointNew>().possibleNodes;
			// A dead end hides the car and sends it back toward preNode.
			if(possibleNodes.Length == 0)
			{
				gameObject.SetActive(false);
				return preNode;
					
			}
		while (newNode == null && count-- > 0)
			{
			newNode = possibleNodes[Random.Range(0, possibleNodes.Length)];

			if (dontBackTrack && newNode == preNode)
			{
				newNode = null;
			}
				if (newNode !=null)
				{
					break;
				}
			}
		
			preNode = curNode;
		return newNode;
	}
	
	/// <summary>
	/// nearest starts as the car itself, so an empty nodes array returns the car's own GameObject.
	/// </summary>
	public GameObject FindStartNode()
	{
		GameObject nearest =gameObject;
		
		float nearestDist = Mathf.Infinity;
		Vector3 curPos = transform.position;
		foreach (GameObject node in nodes)
		{
			float dist = Vector3.Distance(node.transform.position, curPos);
			
			if(dist < nearestDist)
			{
				nearest = node;
				nearestDist = dist;
			}
		}
		return nearest;
	}
	
	IEnumerator DoAction()
	{
		speed = 0;
		// The integer Random.Range excludes its upper bound, so the wait is 3 to 11 seconds.
		yield return new WaitForSeconds(Random.Range(3,12));
		speed = 2f;
	}

	public void Shvashen()
	{
		isOn = false;
	}
	/// <summary>
	/// Adds a trigger sphere of radius 0.5 and a Rigidbody, then sets OnFire after 1 second so that
	/// OnTriggerEnter starts to react.
	/// </summary>
	public void Kinuli()
	{
        gameObject.tag = "Untagged";
        gameObject.AddComponent<SphereCollider>();
        gameObject.GetComponent<SphereCollider>().isTrigger = true;
        gameObject.GetComponent<SphereCollider>().radius = 0.5f;
        gameObject.AddComponent<Rigidbody>();
        StartCoroutine(Kinulitimer());


    }

    IEnumerator Kinulitimer()
    {
        yield return new WaitForSeconds(1);

        OnFire = true;


    }

    /// <summary>
    /// Does the same as DestrCar, and isDestr stops CarOptimizer from reactivating the car.
    /// </summary>
    public void Eats()
	{
        Instantiate(explosionPrefab, transform.position, transform.rotation);
        CubeManager.Instance.CreateCubeInom(transform, 1, 2, 2, Vector3.zero);
        gameObject.SetActive(false);
        isDestr = true;
    }
    public void DestrCar()
    {
        Instantiate(explosionPrefab, transform.position, transform.rotation);
        CubeManager.Instance.CreateCubeInom(transform, 1, 2,2,Vector3.zero);
        gameObject.SetActive(false);
        isDestr = true;
    }

	private void OnTriggerEnter(Collider other)
	{
		if (OnFire) {
            isDestr = true;
            // Contacts with the player or any vehicle tag are ignored. Any other contact ends the
            // flight: it makes the child Rigidbody kinematic, disables the sphere and hides the
            // car. Any contact while OnFire is set marks the car destroyed.
            if (other.tag != "Player" && other.tag != "CopCar" && other.tag != "CarAttack" && other.tag != "Car" && other.tag != "CarBack") {
                OnFire = false;
                GetComponentInChildren<Rigidbody> ().isKinematic = true;
                gameObject.GetComponent<SphereCollider> ().enabled = false;
                gameObject.SetActive (false);	
			} 
		} 
	}
	
	void DestroyProjectile()
	{
		StopCar();
		gameObject.SetActive(false);
	}
	
}
