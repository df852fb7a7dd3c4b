/*
 * Moves a character around a looping waypoint path with a NavMeshAgent, switching at random
 * between walking forward, walking back and standing still. Start turns the path's children into
 * waypoints and picks a start index near the character. UpdateC is called from outside each frame.
 * It advances the waypoint and runs Tick, which counts ticks for state changes, sets the audio
 * volume near the player, and plays the aftermath of a Push. A surviving character runs on, while
 * a character at zero health falls, is counted for the task and is deactivated, then regenerated
 * later. Kinuli, Eats and OnTriggerEnter are other paths that count items or hide the character.
 */
using UnityEngine;

public class PeopleAI : MonoBehaviour
{
    
    public Transform path;
    public Vector3[] points;
	

	public int indexStart;
	private int indexEnd;

    private Transform myTransform; 

	private Animator animator;
	public StateAI stateAI;
	public NavMeshAgent agent;

	public string soundOnHit;
	public string soundOnHit2;
	private AudioSource audioSource;


	public bool isKik;
	public ItemType manItemType;
	public GameObject explosionPrefab;

	public enum StateAI
	{
		Forw,
		Back,
		Stay,
		Push
	}

	public float speed = 1;
	public float smoothRot = 1;
    private Vector3 myPosition;
    private Vector3 vTarget;

	public float randPath = 1.3f;

	public int health = 3;

	public int scoresForKill = 7;



	public bool on = true;
	public bool isOn = true;
	public bool isdestr;

	private int timeDelayRandom; 
	private bool randState = true;
	private int timerDelayStay;
	private bool startTickDelay;


	private int timerPush;
	private bool push;
	private float yPosTemp;

	public bool onFire;


	// Время возрождения в секундах (4 минуты)

	public float regenerationTime=240f;


	// Use this for initialization
	void Start () 
	{	
		audioSource = GetComponent<AudioSource> ();

		animator=GetComponent<Animator>();

		myTransform = transform;
        myPosition = myTransform.position;

		// UNITY CODE
		Transform[] pathTransforms = path.GetComponentsInChildren<Transform> ();
		// GetComponentsInChildren returns the path root first, so it is skipped. With a root and 4
		// children, points has 4 entries and indexEnd is 4.
		points = new Vector3[pathTransforms.Length - 1];
		indexEnd = pathTransforms.Length - 1;
		for (int i = 0; i < points.Length; i++) 
		{
			points [i] = pathTransforms [i + 1].transform.position;
			// Индекс ближайшего пути к актеру

			if (Vector2Opti.Distance(points[i], myPosition) < 5f){
				indexStart = i;
			}
		}

		vTarget = points[indexStart];

		// agent навигация
        if (agent == null) {
            agent = GetComponent<NavMeshAgent>();
        }
		animator.SetInteger("switch", 1);
		agent.SetDestination(points[indexStart]);
		stateAI=StateAI.Forw;
		agent.enabled = true;


	}

	void OnEnable()
	{
		if(!animator)animator=GetComponent<Animator>();

		// Re-issues the destination after reactivation by the optimiser. The first enable comes
		// before Start, which fills points and sets the destination itself (myTransform is set there).
		if(myTransform && (stateAI==StateAI.Forw || stateAI==StateAI.Back))
		{
			animator.SetInteger("switch", 1);
			agent.SetDestination(points[indexStart]);
		}
	}


	public void UpdateC()
	{
		if (!isOn)return;
		if (!on)return;
		if (isdestr)return;
		if(agent==null)return;

		// Within 3 units of the target the next waypoint is chosen. Because indexEnd equals
		// points.Length, reaching it wraps to 0; with 4 points the index goes 3 to 0.
		if (stateAI == StateAI.Forw  &&  Vector3.Distance(vTarget, myTransform.position) < 3)
		{
				indexStart++;
				if(indexStart==indexEnd)indexStart=0;

				agent.SetDestination(points[indexStart]);
				agent.Resume();

				vTarget=points[indexStart];
		}

		if (stateAI == StateAI.Back  &&  Vector3.Distance(vTarget, myTransform.position) < 3)
		{
			indexStart--;
			// Walking back wraps from -1 to indexEnd-1, the last waypoint, so with 4 points the
			// index goes 0 to 3.
			if(indexStart<0)indexStart=indexEnd-1;
			
			agent.SetDestination(points[indexStart]);
			agent.Resume();

			vTarget=points[indexStart];
		}

		Tick ();
	}


	private void Tick()
	{
		if (!push) {
			timeDelayRandom++;
			// RandomState runs once every 300 Tick calls, and only while no push is in progress.
			if (timeDelayRandom >= 300) {
				timeDelayRandom = 0;
				RandomState ();
			}

			// After RandomState rolls 2, the character keeps walking for 31 more ticks before
			// DelayStay stops it.
			if (startTickDelay) {
				timerDelayStay++;
				if (timerDelayStay > 30) {
					startTickDelay = false;
					timerDelayStay = 0;

					DelayStay ();
				}

			}

            // A walking character within 10 units of the player plays its audio quietly at pitch
            // 0.5. Otherwise the audio is muted.
            if (stateAI == StateAI.Forw || stateAI == StateAI.Back)
            {
                // Если игрок рядом- то играется звук
                if (Vector3.Distance(gameObject.transform.position, MainConroller.Instance.player.transform.position) < 10f)
                {
                    audioSource.volume = 0.15f;
                    audioSource.pitch = 0.5f;
                }
                else
                {
                    audioSource.volume = 0;
                }
            }
            else
            {
                audioSource.volume = 0;
            }
		}

		if (push) {


			// Health at or below zero plays the fall sequence, which is timed by counting
			// timerPush ticks.
			if (health <= 0) {
                audioSource.volume = 0;

				timerPush++;

				// Ticks 1 to 19 turn the body -5 degrees about X each tick, -95 in total, with the
				// animation stopped and navigation off.
				if (timerPush < 20) {

					animator.SetInteger ("switch", 0);
					agent.enabled=false;
					myTransform.eulerAngles +=Vector3.left*5;
				}

				// Tick 30 hands the body over to physics and counts the kill twice: once under its
				// own item type and once as Man.
				if (timerPush == 30) {

					animator.enabled = false;
					gameObject.GetComponent<Rigidbody> ().useGravity = true;
					gameObject.GetComponent<Rigidbody> ().isKinematic = false;
                    MainConroller.Instance.taskController.IncrementItem(manItemType);
                    MainConroller.Instance.taskController.IncrementItem(ItemType.Man);
                    MainConroller.Instance.player.GetComponent<ObjectPhysics>().UdaliMi(gameObject);
				}

				// Only on tick 101: the optimiser keeps calling UpdateC on the hidden body, which
				// would otherwise schedule another respawn every frame.
				if (timerPush == 101) {
					gameObject.SetActive (false);
					Invoke ("RegenerateChar", regenerationTime);
				}

			} else {

				// Only the first tick after a Push still finds StateAI.Push, so one kick counts once.
				if (stateAI == StateAI.Push) MainConroller.Instance.taskController.IncrementItem(ItemType.Mankik);
				// A hit that leaves health above 0 makes the character run at 3.3 instead of
				// walking at 2. Because push stays true, this block repeats every tick and random
				// state changes stop.
				stateAI = StateAI.Forw;
				animator.SetInteger ("switch", 2);
				agent.SetDestination (points [indexStart]);
				agent.Resume ();
				animator.speed = 1.0f;
				agent.speed = 3.3f;
				speed = 3.3f;
                if (isKik){
                    MainConroller.Instance.taskController.IncrementItem(manItemType);
                    isKik = false;
                }
			
                    if (Vector3.Distance(gameObject.transform.position, MainConroller.Instance.player.transform.position) < 10f)
                    {
                        audioSource.volume = 0.15f;
                        audioSource.pitch = 1.3f;
                    }
                    else
                    {
                        audioSource.volume = 0f;
                    }
            }
		}
	}

	void RegenerateChar()
	{
		// Regeneration waits until the player is more than 50 units away. Otherwise it reschedules
		// itself after another regenerationTime.
		if (Vector3.Distance (gameObject.transform.position, MainConroller.Instance.player.transform.position) > 50) {
			timerPush = 0;
			push = false;
			animator.enabled = true;
			agent.enabled = true;
			animator.SetInteger ("switch", 1);
			agent.SetDestination (points [indexStart]);
			agent.Resume ();
			animator.speed = 0.7f;
			agent.speed = 2f;
			stateAI = StateAI.Forw;
			// Health returns to 3 and the Rigidbody becomes kinematic again, undoing the physics
			// handover at tick 30.
			health = 3;
			gameObject.GetComponent<Rigidbody> ().isKinematic = true;

			gameObject.SetActive (true);
		} else {
			Invoke ("RegenerateChar", regenerationTime);
		}

	}

	private void RandomState()
	{


		int rand=0;
		// The integer overload of Random.Range excludes its maximum, so rand is 0, 1 or 2.
		rand=Random.Range(0,3);

			// Every roll first resumes walking at speed 2. A roll of 2 keeps the current direction
			// and only arms the stay delay.
			animator.SetInteger ("switch", 1);
			agent.SetDestination (points [indexStart]);
			agent.Resume ();
			agent.speed = 2f;
			animator.speed = 0.7f;
		if (rand == 0) 
		{
			stateAI = StateAI.Forw;
		}
	
		if (rand == 1) 
		{
			stateAI = StateAI.Back;
		}
		
		if (rand == 2) 
		{
			startTickDelay = true ;
		}
	}


	private void DelayStay()
	{
		stateAI = StateAI.Stay;
		animator.SetInteger ("switch", 0);
		agent.Stop ();
		animator.speed = 1.0f;
	}

	public void Push(int pushPower)
	{
		// A further hit while a push is already in progress plays soundOnHit.
		if (push) {
			AudioM.PlayA (soundOnHit);

		}

		yPosTemp = myTransform.position. y;
		push=true;
		stateAI=StateAI.Push;
		// A pushPower of 1 from full health leaves 2 and plays soundOnHit2. A power of 3 or more
		// sends the character straight into the fall on the next Tick.
		health-=pushPower;
		if (health == 2) {
			AudioM.PlaySound (soundOnHit2);
		}
		animator.SetInteger("switch", 0);
		agent.Stop();



	}

	public void Shvashen()
	{
		// Setting isdestr makes UpdateC return early and keeps Optimiser from re-enabling the
		// character.
		isOn = false;
		agent.enabled = false;
		animator.enabled = false;
		isdestr = true;
	}

    public void Kinuli()
    {
        // Arms OnTriggerEnter to explode on the next contact that is neither Player nor Bot.
        onFire = true;
        MainConroller.Instance.taskController.IncrementItem(manItemType);
        MainConroller.Instance.taskController.IncrementItem(ItemType.Man);
    }

	public void Eats(){
        // Horse, dog and cat count as an eaten animal. Every other type counts as an eaten human
        // and also as Man.
        if(manItemType == ItemType.Horse ||manItemType == ItemType.Dog ||manItemType == ItemType.Cat){
            MainConroller.Instance.taskController.IncrementItem(ItemType.EatAnimal);
            MainConroller.Instance.taskController.IncrementItem(manItemType);

        }
        else{
            MainConroller.Instance.taskController.IncrementItem(ItemType.EatHumen);
            MainConroller.Instance.taskController.IncrementItem(manItemType);
            MainConroller.Instance.taskController.IncrementItem(ItemType.Man);
        }

		MainConroller.Instance.player.GetComponent<ObjectPhysics>().UdaliMi(gameObject);

		gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider other)
	{
		if (onFire && other.tag!="Player" && other.tag!="Bot")
		{
			Debug.Log("UEBALSIA");
			
			Instantiate(explosionPrefab, transform.position, transform.rotation);
			onFire = false;
			gameObject.GetComponent<Rigidbody>().isKinematic = true;
			MainConroller.Instance.player.GetComponent<ObjectPhysics>().UdaliMi(gameObject);
			gameObject.SetActive(false);
		}
	}
    void DestroyProjectile()
    {
        MainConroller.Instance.player.GetComponent<ObjectPhysics>().UdaliMi(gameObject);
        gameObject.SetActive(false);
    }

}
