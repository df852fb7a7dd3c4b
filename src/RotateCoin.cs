/*
 * Spins the object around its local up axis at speed degrees per second.
 */
using UnityEngine;

public class RotateCoin : MonoBehaviour 
{
	public enum whichWayToRotate {AroundX,AroundY,AroundZ };
	public whichWayToRotate way = whichWayToRotate.AroundX;
	public float speed = 20.0f;
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(Vector3.up * Time.deltaTime * speed);
	}

	void OnBecomeVisible()
	{
		Debug.Log(gameObject.name);
		enabled = true;
	}
	
	void OnBecomeInvisivle()
	{
		Debug.Log(gameObject.name);
		enabled = false;
	}
}
