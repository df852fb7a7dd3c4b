/*
 * On start, if the saved mission level equals levelNumber, moves the object named PLAYER to the
 * start transform's position and rotation.
 */
using UnityEngine;

public class PlayerStartPosition : MonoBehaviour
{
    public Transform startPosition;
    public int levelNumber;
    private GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        if(PlayerData.missionLevel == levelNumber)
        {
            player = GameObject.Find("PLAYER");
            player.transform.position = startPosition.position;
            player.transform.rotation = startPosition.rotation;
        }
        
    }
}
