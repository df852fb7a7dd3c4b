/*
 * On start, sets the bot controller's max_objects to zero when the saved mission level equals
 * levelNumber.
 */
using UnityEngine;

public class ChangeBotController : MonoBehaviour
{
    public int levelNumber;
	// Use this for initialization
	void Start () {
        if (PlayerData.missionLevel == levelNumber)
        {
            MainConroller.Instance.botController.max_objects = 0;
        }
    }
}
