using UnityEngine;

/// <summary>
/// Drives car1 along the scene objects named point0, point1, ... in rising order and makes car2
/// follow it with smoothed rotation.
/// </summary>
public class CarDriver : MonoBehaviour 
{
	public GameObject car1;
	public GameObject car2;
	public float speedMove;
	public float speedRotation;
	
	public int start;

	public Vector3[] path; 
	private int i;

	/// <summary>
	/// The index is counted first, sized into the array, then reset and reused for filling; finally
	/// it is set to the inspector start waypoint.
	/// </summary>
	void Start () 
	{
		i=0;
		FindScale();
		path = new Vector3[i];
		i=0;
		FindPath();
		i=start;
	}

	void FindScale()
	{
		GameObject point = GameObject.Find("point" + i);
		if(point != null)
		{
			i++;
			FindScale();
		}
		else
			return;
	}

	void FindPath()
	{
		GameObject point = GameObject.Find("point" + i);
		if(point != null)
		{
			path[i] = point.transform.position;
			i++;
			FindPath();
		}
		else
			return;
	}

	void FixedUpdate()
	{
       if (!Control.Pause)
       {
            // Once past the last waypoint it wraps to 0; on that frame the car keeps its old
            // heading.
            if (i == path.Length)
            {
                i = 0;
            }
            else
            {
                car1.transform.LookAt(path[i]);
            }

            car1.transform.position += car1.transform.forward * speedMove;
            car2.transform.localPosition = new Vector3(car1.transform.localPosition.x, car1.transform.localPosition.y, car1.transform.localPosition.z);
            car2.transform.rotation = Quaternion.Slerp(car2.transform.rotation, car1.transform.rotation, speedRotation);
        }
	}

	void OnTriggerEnter(Collider other)
	{
		// Only the waypoint currently aimed at advances the route, so touching any other point is
		// ignored.
		if(other.name == "point" + i)
		{
			i++;
		}
	}
}
