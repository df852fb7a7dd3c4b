/*
 * Handles the player's trigger hits by tag. Attack, police and military cars knock the player into
 * a ragdoll, launch it, cost health and hand control back after a delay. Loose objects and
 * ordinary cars are instead pushed, or set on fire, and scored. SetGoatRagdoll switches the
 * physics and control components together, and ReturnControl undoes the ragdoll and the half-speed
 * time scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCollider : MonoBehaviour
{
    public GameObject explosionPrefab;
    public Transform playerTransform;
    /// <summary>
    /// Captured in Start; only its x and z angles are used, to level the player again after a
    /// ragdoll.
    /// </summary>
    public Quaternion initialRotation;
    public Rigidbody PlayerRB;
    public ObjectPhysics objphys;
    public AudioClip deathA;
    public ItemInfo hittedItem;

    /// <summary>
    /// Speed given to a loose object when the player hits it; with 2 the object moves away at 2
    /// units per second.
    /// </summary>
    public float pushPower = 2.0F;

    private void Start()
    {
        initialRotation = MainConroller.Instance.player.transform.rotation;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "CarAttack")
        {
            if (other.GetComponentInParent<CarAI>() != null && other.GetComponentInParent<CarAI>().speed > 0f)
            {
                other.GetComponentInParent<CarAI>().FireStop(10f);
                other.GetComponentInParent<CarAI>().StopAndGo(10f);
                SetGoatRagdoll(true);
                // Pushes away from the car with a slight lift: the unit direction plus (0, 0.125,
                // 0), scaled by 400.
                PlayerRB.AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8f) * 400f);
                PlayerRB.AddTorque(Random.onUnitSphere * 300f);
                // Slow motion until ReturnControl restores a time scale of 1.
                Time.timeScale = .5f;
                Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2f, transform.rotation);
                Control.control.dalayedGameOver = 1;
                // Together with the second call below, this hit costs 20 health in total.
                Control.AddHP(-10);
                // The coroutine runs on after this method returns; the lines after it execute at
                // once, not after the delay.
                StartCoroutine(ReturnControl());
                Control.control.dalayedGameOver = 0;
                Control.AddHP(-10);
                MainConroller.Instance.taskController.IncrementItem(ItemType.Car);
            }
        }
        if (other.transform.tag == "CarCop" && other.GetComponentInParent<CopCarAi>().isOn)
        {
            Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
            other.GetComponentInParent<CopCarAi>().Stop();
            other.GetComponentInParent<CopCarAi>().isOn = false;
            SetGoatRagdoll(true);
            PlayerRB.AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 250);
            PlayerRB.AddTorque(Random.onUnitSphere * 300);
            Time.timeScale = 0.5f;
            Control.control.dalayedGameOver = 1;
            // With the call below, a police car hit costs 35 health in total.
            Control.AddHP(-25);
            StartCoroutine(ReturnControl());
            Control.control.dalayedGameOver = 0;
            Control.AddHP(-10);
            MainConroller.Instance.taskController.IncrementItem(ItemType.CopCar);
        }
        // Military cars share the police car AI but hit harder (50 health in total) and lift more
        // (up / 4), and they skip the spin and the slow motion.
        if (other.transform.tag == "CarMil" && other.GetComponentInParent<CopCarAi>().isOn)
        {
            Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
            other.GetComponentInParent<CopCarAi>().Stop();
            other.GetComponentInParent<CopCarAi>().isOn = false;
            SetGoatRagdoll(true);
            PlayerRB.AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 4) * 250);
            Control.control.dalayedGameOver = 1;
            Control.AddHP(-40);
            StartCoroutine(ReturnControl());
            Control.control.dalayedGameOver = 0;
            Control.AddHP(-10);
        }

        // A loose object gets a rigidbody on first contact if it lacks one, is thrown directly
        // away from the player and is scored through the object physics helper.
        if (other.transform.tag == "IsDynamic")
        {
            GetComponentInParent<AudioSource>().PlayOneShot(deathA);
            if (other.GetComponent<Rigidbody>() == null)
            {
                other.gameObject.AddComponent<Rigidbody>(); // Add the rigidbody.
            }
            Vector3 dir = (other.transform.position - transform.position).normalized;
            other.GetComponent<Rigidbody>().velocity = dir * pushPower;
            hittedItem = other.gameObject.GetComponent<ItemInfo>();
            objphys.AddScores(hittedItem);
        }

        // Plain traffic cars are set on fire and scored without ragdolling the player; a car
        // already on fire is ignored.
        if (other.transform.tag == "Car")
        {
            if (other.GetComponentInParent<CarAI>() != null)
            {
                if (!other.GetComponentInParent<CarAI>().onfire)
                {
                    other.GetComponentInParent<CarAI>().FireStop(10f);
                    GetComponentInParent<AudioSource>().PlayOneShot(deathA);
                    other.GetComponentInParent<CarAI>().StopAndGo(10f);
                    Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
                    hittedItem = other.gameObject.GetComponent<ItemInfo>();
                    objphys.AddScores(hittedItem);
                }
            }
            else
            {
                if (other.GetComponentInParent<CopCarAi>() != null)
                {
                    if (other.GetComponentInParent<CopCarAi>().isOn)
                    {
                        Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
                        other.GetComponentInParent<CopCarAi>().isOn = false;
                        other.GetComponentInParent<CopCarAi>().Stop();
                    }
                }
            }
        }
    }

    /// <summary>
    /// With true, gravity and kinematic mode turn off so forces alone move the body, the sphere
    /// collider becomes solid, and the player's sound and control scripts are disabled; false
    /// reverses all of these.
    /// </summary>
    void SetGoatRagdoll(bool setRagdoll)
    {
        GetComponentInParent<Rigidbody>().useGravity = setRagdoll;               // Enables / disables gravity for the GameObject.
        GetComponentInParent<SphereCollider>().isTrigger = !setRagdoll;          // Disables / enables trigger for the GameObject.
        GetComponentInParent<Rigidbody>().isKinematic = !setRagdoll;             // Disables / enables kinematic mode for the GameObject.
        GetComponentInParent<AudioSource>().enabled = !setRagdoll;              // Disables / enables audio for the GameObject.
        GetComponentInParent<Char_TP>().enabled = !setRagdoll;                  // Disables / enables user goat control.
        GetComponentInParent<CharacterController>().enabled = !setRagdoll;      // Disables / enables character control.

        if (setRagdoll == false)
        {
            StartCoroutine(SetGoatOnFeet());
        }
    }

    IEnumerator SetGoatOnFeet()
    {
        yield return null;
        // Keeps the current heading (y) and restores the starting pitch and roll.
        playerTransform.eulerAngles = new Vector3(initialRotation.eulerAngles.x, playerTransform.eulerAngles.y, initialRotation.eulerAngles.z);
    }

    IEnumerator ReturnControl()
    {
        // WaitForSeconds counts scaled time, so at the 0.5 time scale this is about 4 real
        // seconds.
        yield return new WaitForSeconds(2f);
        SetGoatRagdoll(false);
        Time.timeScale = 1f;

    }
}
