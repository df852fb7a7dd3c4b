/*
 * Keeps this object above its parent at height 100 and holds its starting world rotation instead
 * of turning with the parent.
 */
using UnityEngine;

public class iAmYourMarck : MonoBehaviour
{
	public Quaternion rotation;

	private Transform pl;

	private void Start()
	{
		pl = base.transform.parent;
		rotation = base.transform.rotation;
	}

	private void Update()
	{
		base.transform.position = new Vector3(pl.position.x, 100f, pl.position.z);
		base.transform.rotation = rotation;
	}
}
