/*
 * Works like the forward waypoint driver, but over objects named 1point0, 1point1 and onward,
 * travelled in descending index order. Start builds path the same way and begins at start, and
 * each trigger hit on the current waypoint decrements the index.
 */
using UnityEngine;

public class CarDriver1 : MonoBehaviour 
{
	public GameObject car1;
	public GameObject car2;
	public float speedMove;
	public float speedRotation;
	
	public int start;

	public Vector3[] path; 
	private int pointIndex;

	void Start () 
	{
		pointIndex=0;
		FindScale();
		path = new Vector3[pointIndex];
		pointIndex=0;
		FindPath();
		pointIndex=start;
	}

	void FindScale()
	{
		GameObject point = GameObject.Find("1point" + pointIndex);
		if(point != null)
		{
			pointIndex++;
			FindScale();
		}
		else
			return;
	}

	void FindPath()
	{
		GameObject point = GameObject.Find("1point" + pointIndex);
		if(point != null)
		{
			path[pointIndex] = point.transform.position;
			pointIndex++;
			FindPath();
		}
		else
			return;
	}

	void FixedUpdate()
	{
       if (!Control.Pause)
       {
            // Below 0 the index wraps to the last waypoint, e.g. 3 for a four-point path, so the
            // loop runs 3, 2, 1, 0, 3. The car keeps its heading during the wrapping step.
            if (pointIndex < 0)
            {
                pointIndex = path.Length - 1;
            }
            else
            {
                car1.transform.LookAt(path[pointIndex]);
            }
            car1.transform.position += car1.transform.forward * speedMove;
            car2.transform.localPosition = new Vector3(car1.transform.localPosition.x, car1.transform.localPosition.y, car1.transform.localPosition.z);
            car2.transform.rotation = Quaternion.Slerp(car2.transform.rotation, car1.transform.rotation, speedRotation);
        }
	}

	void OnTriggerEnter(Collider other)
	{
		// Only the waypoint currently aimed at counts, so passing through other points leaves the
		// index unchanged.
		if(other.name == "1point" + pointIndex)
		{
			pointIndex--;
		}
	}
}
