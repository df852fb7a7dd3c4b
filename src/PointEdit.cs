/*
 * Only stores inspector fields; no behaviour is defined here.
 */
using UnityEngine;

public class PointEdit : MonoBehaviour
{
	public GameObject point;

	public GameObject pointParent;

	public bool start;

	public int currIndex;
}
