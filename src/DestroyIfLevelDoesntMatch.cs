/*
 * Deletes this object at start unless PlayerData.missionLevel equals levelNumber.
 */
using UnityEngine;

public class DestroyIfLevelDoesntMatch : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if(PlayerData.missionLevel!=levelNumber)
		{
			Destroy(gameObject);
		}
	}

	public int levelNumber;

}
