/*
 * Stores in the linked CarTrigger's zadCar the car-tagged object that stays in this trigger, and
 * clears it when one exits.
 */
using UnityEngine;

public class CarColZad : MonoBehaviour
{
    public CarTrigger carTR;

    void Start()
    {

    }

    void OnTriggerStay(Collider car)
    {
        if (car.tag == "car")
        {
            carTR.zadCar = car.gameObject;
        }
    }

    void OnTriggerExit(Collider car)
    {
        if (car.tag == "car")
        {
            carTR.zadCar = null;
        }
    }
}
