/*
 * Walks a pedestrian back and forth along the child points of a path, reacts to pushes, and
 * respawns it after it is knocked down. Start builds the point list and picks the starting point.
 * Each UpdateC call steps toward vTarget, advances or reverses the index at each point, then runs
 * Tick. Push lowers health and switches to the Push state. While health is above zero Tick turns
 * that into a faster flee; at zero it becomes a fall, a ragdoll and deactivation. RegenerateChar
 * restores the walking setup once the player is far enough away.
 */
using System;
using UnityEngine;

public class PeopleAISimple : MonoBehaviour
{
	public PeopleAISimple.StateAI stateAI = PeopleAISimple.StateAI.Forw;
	public float regenerationTime = 240f;

	public float speed = 1f;

	public float smoothRot = 1f;

	public float randPath = 1.3f;

	public int health = 3;

	public Transform path;

	public Vector3[] points;

	private Transform myTr;

	public int indexStart;

	private int indexEnd;

	public bool on = true;

	private Animator animator;

	private Vector3 vPosCur;

	private Vector3 vTarget;

	private bool randState = true;

	private int timeDelayRandom;

	private int timerDelayStay;

	private bool startTickDelay;

	private int timerPush;

	private bool push;

	private AudioSource audioSource;

	public string SoundOnHit;

	public string soundOnHit2;

	private void Start()
	{
		audioSource = GetComponent<AudioSource>();
		animator = GetComponent<Animator>();
		myTr = transform;
		vPosCur = myTr.position;
		// GetComponentsInChildren includes the path's own Transform at index 0, so points skips it
		// and indexEnd equals points.Length; a path with three children gives three points and
		// indexEnd 3.
		Transform[] pathTransforms = path.GetComponentsInChildren<Transform>();
		points = new Vector3[pathTransforms.Length - 1];
		indexEnd = pathTransforms.Length - 1;
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = pathTransforms[i + 1].transform.position;
			// The last point closer than 5 by Vector2Opti.Distance becomes the start; if none is
			// that close, indexStart keeps its inspector value.
			if (Vector2Opti.Distance(points[i], vPosCur) < 5f)
			{
				indexStart = i;
			}
		}
		vTarget = points[indexStart];
		animator.SetInteger("switch", 1);
		animator.speed = 0.7f;
		stateAI = PeopleAISimple.StateAI.Forw;
	}

	private void OnEnable()
	{
		// OnEnable runs before Start on first activation, so the Animator may not be cached yet.
		if (!animator)
		{
			animator = GetComponent<Animator>();
		}
		if (stateAI == PeopleAISimple.StateAI.Forw || stateAI == PeopleAISimple.StateAI.Back)
		{
			animator.SetInteger("switch", 1);
		}
	}

	public void UpdateC()
	{
		if (stateAI == PeopleAISimple.StateAI.Forw || stateAI == PeopleAISimple.StateAI.Back)
		{
			vPosCur = myTr.position;
			myTr.position = Vector3.MoveTowards(myTr.position, vTarget, Time.deltaTime * speed);
			// Turns at most smoothRot degrees per second toward the target, measured from where
			// this step began.
			myTr.rotation = Quaternion.RotateTowards(myTr.rotation, Quaternion.LookRotation(vTarget - vPosCur), Time.deltaTime * smoothRot);
		}
		if (stateAI == PeopleAISimple.StateAI.Forw && myTr.position == vTarget)
		{
			indexStart++;
			if (indexStart == indexEnd)
			{
				stateAI = PeopleAISimple.StateAI.Back;
			}
			// At the last point indexStart becomes indexEnd, one past the end of points. The
			// lookup throws, the exception is swallowed and vTarget stays on that point. The Back
			// branch below then runs in the same call and heads for the previous point.
			if (indexStart > -1)
			{
				try
				{
					// The target is shifted sideways along the walker's right by up to randPath,
					// between -1.3 and 1.3 with the default.
					vTarget = points[indexStart] + transform.right * UnityEngine.Random.Range(-randPath, randPath);
				}
				catch (IndexOutOfRangeException)
				{
				}
			}
		}
		if (stateAI == PeopleAISimple.StateAI.Back && myTr.position == vTarget)
		{
			indexStart--;
			// Below the first point the walk turns forward again; vTarget stays put, so the next
			// call advances to point 0.
			if (indexStart < 0)
			{
				stateAI = PeopleAISimple.StateAI.Forw;
			}
			if (indexStart > -1)
			{
				vTarget = points[indexStart] + transform.right * UnityEngine.Random.Range(-randPath, randPath);
			}
		}
		Tick();
	}

	private void Tick()
	{
		// When not pushed, a quiet low-pitched walking sound plays only within 10 units of the
		// player.
		if (!push)
		{
			if (stateAI == PeopleAISimple.StateAI.Forw || stateAI == PeopleAISimple.StateAI.Back)
			{
				if (Vector3.Distance(base.gameObject.transform.position, MainConroller.Instance.player.transform.position) < 10f)
				{
					audioSource.volume = 0.15f;
					audioSource.pitch = 0.5f;
				}
				else
				{
					audioSource.volume = 0f;
				}
			}
			else
			{
				audioSource.volume = 0f;
			}
		}
		if (push)
		{
			if (health <= 0)
			{
				audioSource.volume = 0f;
				// timerPush counts Tick calls after health runs out. Calls 1 to 14 tip the body
				// backward and slide it forward, call 16 hands it to physics and reports a Man,
				// and call 101 hides it and schedules the respawn.
				timerPush++;
				if (timerPush < 15)
				{
					animator.SetInteger("switch", 0);
					myTr.eulerAngles += 180f * Vector3.left * Time.deltaTime;
					myTr.position += myTr.forward * Time.deltaTime;
				}
				if (timerPush == 16)
				{
					animator.enabled = false;
					base.gameObject.GetComponent<Rigidbody>().useGravity = true;
					base.gameObject.GetComponent<Rigidbody>().isKinematic = false;
					MainConroller.Instance.taskController.IncrementItem(ItemType.Man);
				}
				if (timerPush == 101)
				{
					base.gameObject.SetActive(false);
					Invoke("RegenerateChar", regenerationTime);
				}
			}
			else
			{
				// Still alive after a push, the walker flees: Forw is forced each call with a run
				// animation and speed 3.3 until health drops to zero.
				stateAI = PeopleAISimple.StateAI.Forw;
				animator.SetInteger("switch", 2);
				animator.speed = 1f;
				speed = 3.3f;
				if (Vector3.Distance(base.gameObject.transform.position, MainConroller.Instance.player.transform.position) < 10f)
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

	private void RegenerateChar()
	{
		// Respawns only when the player is more than 50 units away; otherwise it tries again after
		// another regenerationTime.
		if (Vector3.Distance(base.gameObject.transform.position, MainConroller.Instance.player.transform.position) > 50f)
		{
			base.gameObject.SetActive(true);
			timerPush = 0;
			push = false;
			animator.enabled = true;
			animator.SetInteger("switch", 1);
			animator.speed = 0.7f;
			stateAI = PeopleAISimple.StateAI.Forw;
			health = 3;
			speed = 1f;
			base.gameObject.GetComponent<Rigidbody>().isKinematic = true;
			// Back upright where it was knocked down (vPosCur stops with the walk), facing its target.
			myTr.position = vPosCur;
			myTr.rotation = Quaternion.LookRotation(vTarget - vPosCur);
		}
		else
		{
			Invoke("RegenerateChar", regenerationTime);
		}
	}

	public void Push(int pushPower)
	{
		// SoundOnHit plays only on hits after the first; soundOnHit2 plays when health lands
		// exactly on 2, as a first hit of power 1 does from 3.
		if (push)
		{
			AudioM.PlaySound(SoundOnHit);
		}
		push = true;
		stateAI = PeopleAISimple.StateAI.Push;
		health -= pushPower;
		if (health == 2)
		{
			AudioM.PlaySound(soundOnHit2);
		}
	}

	public enum StateAI
	{
		Forw,
		Back,
		Stay,
		Push
	}
}
