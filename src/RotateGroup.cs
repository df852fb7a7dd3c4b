/*
 * Every half second, turns all listed transforms about their own up axis by one step.
 */
using UnityEngine;
using System.Collections;

public class RotateGroup : MonoBehaviour
{
    public Transform[] objectsToRotate;
    public float speed = 20f;
    private Vector3 currentVector;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Rotate());
    }

    private IEnumerator Rotate()
    {
        while (true)
        {
            yield return new WaitForSeconds (0.5f);
            // The step covers the 0.5-second wait: speed 20 gives 10 degrees per step.
            currentVector = Vector3.up * 0.5f * speed;
            for (int i = 0; i < objectsToRotate.Length; i++)
            {
                objectsToRotate[i].Rotate(currentVector);
            }
        }
    }
}
