/*
 * Makes the object wander in heading: every second a new random turn target is picked, and every
 * frame the yaw eases a small step toward it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomMovement : MonoBehaviour
{
    private float randomValue;
    // Use this for initialization
    void OnEnable()
    {
        StartCoroutine(RandomMove());
        StartCoroutine(RotateChar());

    }

    IEnumerator RotateChar()
    {
        while (true)
        {
            // Lerp with 0.003 moves 0.3% of randomValue per frame; randomValue 100 turns the yaw
            // by -0.3 degrees each frame.
            gameObject.transform.eulerAngles = new Vector3(gameObject.transform.rotation.eulerAngles.x, Mathf.Lerp(gameObject.transform.rotation.eulerAngles.y, gameObject.transform.rotation.eulerAngles.y - randomValue, 0.003F), gameObject.transform.rotation.eulerAngles.z);
            yield return null;
        }
    }

    IEnumerator RandomMove()
    {
        while (true)
        {
            randomValue = Random.value * 360 - 180;
            yield return new WaitForSeconds(1f);
        }

    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

}
