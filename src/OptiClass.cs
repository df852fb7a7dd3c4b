/*
 * Vector2Opti.Distance measures distance on the XZ plane only, ignoring height, and reuses a
 * single static instance as scratch.
 */
using UnityEngine;

public class OptiClass : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}


[System.Serializable]
public class Vector2Opti
{
	public float x;
	public float z;

	public Vector2Opti(float x,float z) 
	{
		this.x=x;
		this.z=z;
	}

	public static Vector2Opti vector=new Vector2Opti(0,0);
	
	public static float Distance(Vector3 a, Vector3 b)
	{
		vector.x=a.x-b.x;
		vector.z=a.z-b.z;
		
		// Example: (3,9,4) and (0,0,0) give sqrt(9+16) = 5, because y is ignored.
		return(float)System.Math.Sqrt(vector.x*vector.x+vector.z*vector.z);
	}
	
}
