/*
 * Steers a pursuer with a NavMeshAgent once the player comes within agroDistanse, re-targeting the
 * player's position every 30 frames while isOn is set. Stop halts the agent at once. Two seconds
 * later it removes the object from the CopController list chosen by id, spawns an explosion and
 * cubes, and deactivates it. Kinuli adds a trigger sphere, so the next contact with anything but
 * the Player explodes it and calls Stop a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopCarAi : MonoBehaviour
{
    NavMeshAgent agent;
    public Vector3 target;
    /// <summary>
    /// agroDistanse starts the chase. Within agroDistanse2 the agent speed is set to 30, and
    /// nothing here lowers it again.
    /// </summary>
    public float agroDistanse = 120f , agroDistanse2 = 10f;
    /// <summary>
    /// state stays 0 until the range check passes, then stays 1, since nothing here sets it back.
    /// </summary>
    public int state; // 0 spawn , 1 akro, 
    Transform player;
    /// <summary>
    /// id should equal the index CopController.Spawn used for this prefab (0 to 4), so OffGO
    /// removes it from the right list; any other value skips the removal.
    /// </summary>
    public int id; //0 , 1 car , 2 soldat , 3 ,4 
    public GameObject explosionPrefab;
    public bool isOn = true;
    public int scoreForKill;
    public bool onFire = false;
    // Use this for initialization
    void Start()
    {
        // The player transform is cached once, so MainConroller.Instance must be set before this
        // Start runs.
        player = MainConroller.Instance.player.transform;
        agent = GetComponent<NavMeshAgent>();

    }

    public void Stop()
    {
        // Removal, explosion and deactivation happen 2 seconds later, so the agent halts first and
        // the wreck lingers briefly; isOn off keeps Update from driving it on.
        StartCoroutine(OffGO());
        agent.Stop();
        isOn = false;
    }


    IEnumerator OffGO()
    {
        yield return new WaitForSeconds(2);
        // The cases use the same id-to-list mapping as CopController.Spawn.
        switch (id)
		{
		case 0:
			CopController.Instance.cops.Remove (gameObject);
			break;
		case 1:
			CopController.Instance.copsCar.Remove (gameObject);
			break;
		case 2:
			CopController.Instance.military.Remove (gameObject);
			break;
		case 3:
			CopController.Instance.militaryCar.Remove (gameObject);
			break;
		case 4:
			CopController.Instance.godzilas.Remove (gameObject);
			break;
		}
        Instantiate(explosionPrefab, transform.position, transform.rotation);
        CubeManager.Instance.CreateCubeInom(transform, 1, 2, 2, Vector3.zero);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isOn)
        {
            if (state == 0)
            {
                // The range is checked only on every 120th frame, so the chase can start up to 120
                // frames after the player comes into range.
                if ((Time.frameCount % 120 == 0) && (Vector3.Distance(transform.position, player.position) < agroDistanse))
                {
                    state = 1;
                }
            }
            else if (state == 1)
            {
                // The path is refreshed every 30 frames, and Resume restarts an agent that was
                // stopped before the new destination is set.
                if (Time.frameCount % 30 == 0)
                {
                    if (Vector3.Distance(transform.position, player.position) < agroDistanse2)
                    {
                       agent.speed = 30;
                    }
                    target = player.position;
                    agent.Resume();
                    agent.SetDestination(target);
                }
            }
        }
    }

    IEnumerator SetInactive()
    {
        yield return new WaitForSeconds(7);
		Instantiate(explosionPrefab, transform.position, transform.rotation);
        CubeManager.Instance.CreateCubeInom(transform, 1, 2, 2, Vector3.zero);
        gameObject.SetActive(false);
    }

    public void Eats()
    {
        // An eaten car frees its slot in the pursuer list it was spawned into.
        CopController.Instance.copsCar.Remove(gameObject);
        CopController.Instance.militaryCar.Remove(gameObject);
        CubeManager.Instance.CreateCubeInom(transform, 1, 2, 2, Vector3.zero);
        gameObject.SetActive(false);
        isOn = true;

    }

    public void Shvashen()
    {
        // Only clears isOn, which freezes Update's steering without stopping the agent or
        // scheduling removal.
        isOn = false;
    }

    public void Kinuli()
    {
        onFire = true;

        // The radius-2 trigger sphere is what lets OnTriggerEnter below react to contacts while
        // onFire is set.
        gameObject.AddComponent<SphereCollider>();
        gameObject.GetComponent<SphereCollider>().isTrigger = true;
        gameObject.GetComponent<SphereCollider>().radius = 2f;
    }

    void OnTriggerEnter(Collider other)
    {
        if (onFire == true)
        {
            // The Player's collider is ignored. Any other contact explodes only once, because
            // onFire is cleared.
            if (other.tag != "Player")
            {
                Debug.Log("vrezalis");
                Instantiate(explosionPrefab, transform.position, transform.rotation);
                onFire = false;
                // Stop runs after 1 second and its OffGO 2 seconds after that, so list removal and
                // deactivation come 3 seconds after impact.
                Invoke("DestroyProjectile", 1f);

                // Needs a Rigidbody. Making it kinematic halts physics motion, and disabling the
                // sphere stops further trigger calls.
                GetComponent<Rigidbody>().isKinematic = true;
                gameObject.GetComponent<SphereCollider>().enabled = false;
                isOn = true;

            }
        }
    }

    void DestroyProjectile()
    {
        Stop();
    }
}
