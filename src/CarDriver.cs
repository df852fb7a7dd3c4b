/*
 * Drives a car around a loop of scene objects named point0, point1 and onward. Start collects
 * their positions into path. Each physics step car1 faces the current waypoint and moves forward,
 * while car2 copies car1's local position and eases toward its rotation. Touching the current
 * waypoint's trigger advances the index.
 */
using UnityEngine;

public class CarDriver : MonoBehaviour 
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
		// The counting pass leaves pointIndex at the number of consecutive points found, e.g. 5
		// for point0 to point4. That count sizes the array before FindPath fills it.
		FindScale();
		path = new Vector3[pointIndex];
		pointIndex=0;
		FindPath();
		pointIndex=start;
	}

	void FindScale()
	{
		GameObject point = GameObject.Find("point" + pointIndex);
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
		GameObject point = GameObject.Find("point" + pointIndex);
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
            if (pointIndex == path.Length)
            {
                // Past the last waypoint the index wraps to 0, and the car keeps its heading for
                // this one step.
                pointIndex = 0;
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
		if(other.name == "point" + pointIndex)
		{
			pointIndex++;
		}
	}
}
