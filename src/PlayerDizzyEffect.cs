/*
 * Turns a dizzy state on and off by enabling the camera's motion blur and the player's random
 * turning together, either directly or for a set number of seconds. Any health pack counted by the
 * task controller clears it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDizzyEffect : MonoBehaviour
{
    public int levelNumber;
    public GameObject mainCamera;
    public GameObject player;
    private MotionBlur blur;
    private RandomMovement randMovement; 

    private void Awake()
    {
        blur = mainCamera.GetComponent<MotionBlur>();
        randMovement = player.GetComponent<RandomMovement>();
    }

    private void Start()
    {
        MainConroller.Instance.taskController.ItemIncremented += HealthPackOffsDizzy;
    }

    private void HealthPackOffsDizzy(ItemType item)
    {
        if (item == ItemType.HealthPack)
        {
            TurnOnDizzy(false);
        }
    }

    public void TurnOnDizzy(bool enable)
    {
        blur.enabled = enable;
        randMovement.enabled = enable;
    }

    public void TurnOnDizzyTimer(float seconds)
    {
        StartCoroutine(DizzyTimer(seconds));
    }

    /// <summary>
    /// Each call starts its own timer, so with overlapping timers the effect ends when the earliest
    /// one finishes.
    /// </summary>
    IEnumerator DizzyTimer(float seconds)
    {
        TurnOnDizzy(true);
        yield return new WaitForSeconds(seconds);
        TurnOnDizzy(false);
    }
}
