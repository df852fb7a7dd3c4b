/*
 * Slows the assigned train to fixed speeds at start, only when the current mission level equals
 * levelNumber.
 */
using UnityEngine;

public class SlowDownTrain : MonoBehaviour
{
    public int levelNumber;
    public Train train;

    void Start ()
    {
        if (PlayerData.missionLevel == levelNumber)
        {
            train.speed = 6f;
            train.speedVagon = 0.5f;
        }
    }

}
