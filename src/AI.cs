/*
 * Moves a walker through waypoint objects. At start it binds to the nearest Node-tagged object;
 * then every physics step it turns and walks toward curNode. On arrival it may pause for an action
 * before picking a random neighbour from that node's Waypoint.possibleNodes. The start node and
 * position are saved so Activate can respawn it there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AI : MonoBehaviour {
	public string Action = "Idle_Combat_Shoulders";
	public string Walk = "Move_Walk225"; 
	public string Run = "Move_Sprint450";
	public GameObject ragdoll;
	private GameObject[] possibleNodes;
	public GameObject curNode;	
	public float speed  = 0.04f;
	public float damping= 6f;
	public int stateAnim;
	public bool doesAnimations = true;
	private GameObject startNode;
	public Transform trTrain4;
	private float distMoveToS = 9f;
	private GameObject preNode;
	private GameObject newNode;
	public bool doesActions;
	private float[] randDistNode = new float[]{0.2f,0.4f,0.6f,0.8f};
	public bool dontBackTrack;
	public GameObject exitObj;
	private bool exit;
	private Animator animator;
	private Vector3 startPos;
	private Transform myTr;
	private float randomDistCur;
	void Start () {
		StartC();
	}
	void StartC () {
		// Runs once, because startNode keeps the start node, so later calls from Activate return
		// early.
		if(startNode!=null){return;}
		startPos = transform.position;
		myTr = transform;
		exit = false;
		if(startNode == null ){
			curNode = FindStartNode();
		}
		
		startNode = curNode;	
		if(curNode == null){
			Debug.LogError("curNode==NULL");
		}
		 animator = GetComponent<Animator>();
		// The arrival radius comes from randDistNode, so walkers stop 0.2 to 0.8 units short of a
		// node instead of all meeting at its centre.
		randomDistCur = randDistNode[Random.Range(0,randDistNode.Length) ];
	}
	public void Activate (){
		if(gameObject.activeSelf){return;}
		distMoveToS = 9f;
		// On respawn the saved start node and position are restored rather than searched for
		// again.
		if(startNode!=null){
			curNode= startNode;
			transform.position = startPos;
		}else{
			StartC();
		}
		gameObject.SetActive(true);
	}
	public void DeActivate (){
		gameObject.SetActive(false);
	}
	public void FixedUpdate () {
	if(doesAnimations){
		if(speed == 0){		
			if(curNode!=exitObj){
				animator.speed = 1f;
				animator.SetInteger("switch",0);
			}
		}else if(speed == 1f){		
			if(curNode!=exitObj){
				animator.speed = 0.7f;
				animator.SetInteger("switch",1);
			}
		}else if(speed >=6f){
		}
	}
		// A null pick from FindNewNode falls back to the start node; without one the walker stands.
		if(curNode == null){curNode= startNode;}
		if(curNode == null){return;}
				// Look at the curNode
		Quaternion rotation = Quaternion.LookRotation(curNode.transform.position - myTr.position);
		myTr.rotation = Quaternion.Slerp(myTr.rotation, rotation, Time.deltaTime * damping);
		
		if(Vector3.Distance(curNode.transform.position, myTr.position) > randomDistCur){
			if(curNode!=exitObj){
				myTr.Translate(Vector3.forward * speed * Time.deltaTime);
			}else if(Vector3.Distance(myTr.position, trTrain4.position) < distMoveToS){
			animator.speed = 1f;
			speed = 2f;
			myTr.Translate(Vector3.forward * speed * Time.deltaTime);
			animator.SetInteger("switch",1);
			stateAnim = 1; 
			distMoveToS = 30f; 
			}else{
			stateAnim = 0; 
			animator.SetInteger("switch",0);
			}
		}		
		else{
			// On arrival, an action node starts DoAction, which zeroes speed for five seconds
			// while the walker still turns toward its next node.
			if(doesActions && curNode.GetComponent<Waypoint>().actionNode){
				StartCoroutine (DoAction ());
			}
		curNode = FindNewNode();
			// Cleared so that FindNewNode's loop runs on the next arrival; otherwise it would
			// return the same node again.
			newNode = null;	
		}
		
		if(curNode ==null){return;}
	}
	public GameObject FindNewNode(){
		int triesLeft = 10;
		possibleNodes = curNode.GetComponent<Waypoint>().possibleNodes;
		// At most 10 random draws. With dontBackTrack, a draw equal to the previous node is
		// rejected, so a node whose only neighbour is preNode, or none, yields null.
		while(newNode==null&&possibleNodes.Length>0&&triesLeft-->0){
			newNode = possibleNodes[Random.Range(0,possibleNodes.Length)];
			if(dontBackTrack && newNode == preNode){
				newNode=null;
			}
		}	
		preNode = curNode;
		return newNode;
	}
	
	public GameObject FindStartNode(){
        GameObject closestNode = null;
		GameObject[] curNodes = GameObject.FindGameObjectsWithTag("Node");	
		// Only nodes within 5 units count; if there are none, null is returned.
		float shortest = 5f ;
		Vector3 curPos = transform.position;
		for(int i=0; i<curNodes.Length; i++){
			float dist = Vector3.Distance(curNodes[i].transform.position, curPos);
			if(dist < shortest){closestNode = curNodes[i]; shortest = dist;}
		}
        return closestNode;
	}
	
	IEnumerator DoAction(){
		speed = 0;
		// Picks a new arrival radius for the next leg.
		randomDistCur = randDistNode[Random.Range(0,randDistNode.Length) ];
		yield return new WaitForSeconds(Random.Range(5,5));
		speed = 1f;
	}

}
