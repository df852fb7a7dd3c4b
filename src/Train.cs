/*
 * Drives a train head along the GizmoPoint children of a path and drags its cars behind it. After
 * the last point it teleports the whole train back to its starting layout, so the run loops. Start
 * records the points and a snapshot of positions and rotations. Update steers the head, pulls each
 * car toward the one ahead and blows the horn near the player.
 */
using System;
using UnityEngine;

public class Train : MonoBehaviour
{
	[Serializable]
	public class TempTransform
	{
		public Vector3 pos;

		public Vector3 rot;
	}

	public Transform path;

	public Transform[] childs;

	public float distCorrect = 5f;

	private Vector3[] points;

	public int indexStart;

	public float speed = 1f;

	public float smoothRot = 1f;

	public float speedVagon = 1f;

	public float childRotSmoth = 1f;

	private Transform myTr;

	public int indexEnd;

	public TempTransform[] tempTrs;

	private float soundTime = 15f;

	private float soundWheels;

	private bool closeToPlayer;

	private Vector3 vPosCur;

	private Vector3 relativePos;

	private Quaternion rotation;

	private void Start()
	{
		myTr = base.transform;
		GizmoPoint[] gizmoPoints = path.GetComponentsInChildren<GizmoPoint>();
		// The first GizmoPoint found is left out, so indexEnd equals points.Length; five found
		// gives four points and indexEnd 4.
		points = new Vector3[gizmoPoints.Length - 1];
		indexEnd = gizmoPoints.Length - 1;
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = gizmoPoints[i + 1].transform.position;
		}
		// Slot 0 holds the head, and slot j holds childs[j - 1].
		tempTrs = new TempTransform[childs.Length + 1];
		for (int j = 0; j < tempTrs.Length; j++)
		{
			if (j == 0)
			{
				tempTrs[j] = new TempTransform();
				tempTrs[j].pos = base.transform.position;
				tempTrs[j].rot = base.transform.eulerAngles;
			}
			else
			{
				tempTrs[j] = new TempTransform();
				tempTrs[j].pos = childs[j - 1].position;
				tempTrs[j].rot = childs[j - 1].eulerAngles;
			}
		}
	}

	private void Update()
	{
		TrainSound();
		vPosCur = myTr.position;
		relativePos = points[indexStart] - vPosCur;
		rotation = Quaternion.LookRotation(relativePos);
		myTr.rotation = Quaternion.Slerp(myTr.rotation, rotation, Time.deltaTime * smoothRot);
		myTr.position = Vector3.MoveTowards(myTr.position, points[indexStart], speed * Time.deltaTime);
		for (int i = 0; i < childs.Length; i++)
		{
			if (i == 0)
			{
				// Each car closes a fraction of its gap to the one ahead per frame, Lerp by
				// deltaTime * speedVagon, so the gap shrinks smoothly rather than staying fixed.
				childs[i].position = Vector3.Lerp(childs[i].position, myTr.position, Time.deltaTime * speedVagon);
				relativePos = myTr.position - childs[i].position;
				rotation = Quaternion.LookRotation(relativePos);
				childs[i].rotation = Quaternion.RotateTowards(childs[i].rotation, rotation, Time.deltaTime * childRotSmoth);
			}
			else
			{
				childs[i].position = Vector3.Lerp(childs[i].position, childs[i - 1].position, Time.deltaTime * speedVagon);
				relativePos = childs[i - 1].position - childs[i].position;
				rotation = Quaternion.LookRotation(relativePos);
				childs[i].rotation = Quaternion.RotateTowards(childs[i].rotation, rotation, Time.deltaTime * childRotSmoth);
			}
		}
		if (myTr.position == points[indexStart])
		{
			indexStart++;
			// Past the last point the index wraps to 0 and every part is put back where Start
			// found it.
			if (indexStart == indexEnd)
			{
				indexStart = 0;
				for (int j = 0; j < tempTrs.Length; j++)
				{
					if (j == 0)
					{
						base.transform.position = tempTrs[j].pos;
						base.transform.eulerAngles = tempTrs[j].rot;
					}
					else
					{
						childs[j - 1].position = tempTrs[j].pos;
						childs[j - 1].eulerAngles = tempTrs[j].rot;
					}
				}
			}
		}
	}

	private void TrainSound()
	{
		closeToPlayer = (Vector3.Distance(base.gameObject.transform.position, MainConroller.Instance.player.transform.position) < 45f);
		soundTime += Time.deltaTime;
		// soundTime starts at 15, so the horn sounds on the first frame near the player and then
		// at most every 15 s. It keeps counting while the train is far away.
		if (soundTime > 15f && closeToPlayer)
		{
			soundTime = 0f;
			AudioM.PlaySoundOnce("train_horn", 0.2f);
		}
	}
}
