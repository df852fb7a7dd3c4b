/*
 * Drives the parent CarAI from a trigger. A CarBack-tagged collider stops the car while it is
 * inside and restarts it on exit. A Car-tagged collider staying inside has about a 50% chance of
 * calling StopAndGo(2), checked at most once per 2.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarTrigger : MonoBehaviour
{
    private CarAI car;
    public GameObject zadCar;
    private bool stop;
    
	void Start ()
    {
        car = GetComponentInParent<CarAI>();
	}
    
    public void OnTriggerEnter(Collider other)
    {
       if(other.CompareTag("CarBack"))
        {
            car.StopCar();
        }
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Car") && other.gameObject != gameObject)
        {
            if (!stop)
            {
                // Stop sets the flag at once, so the checks in the next frames are skipped until
                // it clears.
                StartCoroutine(Stop());
                if (Random.Range(0f, 5f) > 2.5f)
                    car.StopAndGo(2);
            }
        }
    }

    IEnumerator Stop()
    {
        stop = true;
        yield return new WaitForSeconds(2.5f);
        stop = false;
    }

    public void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("CarBack"))
        {
            car.StartCar();
        }
    }
}
