/*
 * Deactivates the given object at Start when the current mission level equals levelNumber.
 */
using UnityEngine;

public class SetInactiveOnLevel : MonoBehaviour {
	public int levelNumber;
	public GameObject makeMeInactive;
	void Start()
	{
		if(PlayerData.missionLevel == levelNumber)
		{
			makeMeInactive.SetActive(false);
		}
	}
}
