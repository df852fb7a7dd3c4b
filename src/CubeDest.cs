/*
 * Throws a debris cube with a random upward-or-level impulse and, after the given delay,
 * deactivates it and moves it from CubeManager's live list back to its inactive pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeDest : MonoBehaviour
{
	public void DestSec(float time)
    {
       gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(0f, 5f), UnityEngine.Random.Range(-5f, 5f)) * 250);
        StartCoroutine(DesTimer(time));
    }


    System.Collections.IEnumerator DesTimer(float time)
    {
        yield return new WaitForSeconds(time);
      

        gameObject.SetActive(false);

        CubeManager.Instance.liveCube.Remove(gameObject);
        CubeManager.Instance.UnActiveCube.Add(gameObject);

    }
}
