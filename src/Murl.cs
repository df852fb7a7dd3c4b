/*
 * Moves an object straight along its forward axis for a set time, then returns it to the owner's
 * pool and deactivates it. StartRun makes the body kinematic and starts the timer, and Update
 * advances it by speed per second. Trigger contacts damage or push what it touches and report hits
 * and scores through objPh. Contact with an active car turns gravity and physics back on, then
 * throws and spins the object and spawns an explosion.
 */
using UnityEngine;
public class Murl : MonoBehaviour {
    public ObjectPhysics objPh;
    private bool isOn;
    private float timer;
    public float speed;
    public float timeToDie = 10f;
    /// <summary>
    /// Set by a Bot, Men or Destroyable hit, and it blocks further hits of those three kinds until
    /// the cooldown in Update clears it.
    /// </summary>
    private bool attak;
    private float attakCD = 4;
    private float attakTimer;
    public ItemInfo hittedItem;
    public GameObject explosionPrefab;
	// Use this for initialization
    public void StartRun(float time)
    {
        // Kinematic and without gravity, so only the transform step in Update moves it until a car
        // hit hands it to physics.
        SetRagdoll(false);
        timeToDie = time;
        // Resetting the elapsed time gives a pooled object its full lifetime again when it is
        // reused.
        timer = 0f;
        isOn = true;
    
    }
	// Update is called once per frame
	void Update () {
        if (isOn)
        {
            timer += Time.deltaTime;
            if (timer < timeToDie)
            {
                gameObject.transform.position += this.transform.forward * Time.deltaTime * speed;
            }
            else 
            {
                isOn = false;
                timer = 0f;
                // Added to the pool before deactivation so a later StartRun can reuse it.
                objPh.poolmurl.Add(this.gameObject);
                gameObject.SetActive(false);
                
            }
            if (attak)
            {
                // Counts Update calls, not seconds, so with attakCD 4 the flag clears on the fifth
                // frame, and only while isOn.
                attakTimer++;
                if (attakTimer > attakCD)
                {
                    attak = false;
                    attakTimer = 0f;
                }

            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "CrazyBot")
        {
          
                CrazyBot crBot = other.transform.GetComponent<CrazyBot>();
                if (crBot && crBot.health > 0)
                {
                    // At attak1lvl 2 this is 20 + 6 = 26 damage, and HitMessage reports the same
                    // amount.
                    crBot.GetDamageFromPlayer(20 + PlayerData.attak1lvl * 3);
                    objPh.HitMessage(20 + PlayerData.attak1lvl * 3);
                }
        }
        if (other.transform.tag == "IsDynamic")
        {
            // The item gets a Rigidbody on demand so its velocity can be set.
            if (other.GetComponent<Rigidbody>() == null)
            {
                other.gameObject.AddComponent<Rigidbody>();
            }
            // Normalizing keeps the push speed at 20 whatever the distance between the two
            // objects.
            Vector3 dir = other.transform.position - transform.position;
            dir = dir.normalized;
            other.GetComponent<Rigidbody>().velocity = dir * 20f;
            hittedItem = other.gameObject.GetComponent<ItemInfo>();
            objPh.AddScores(hittedItem);
        }
        if (other.transform.tag == "Car")
        {
            if (other.GetComponentInParent<CarAI>() != null)
            {
                // A civilian car counts only while moving, but a cop car in the parent counts at
                // any speed.
                if (other.GetComponentInParent<CarAI>().speed > 0)
                {
                     SetRagdoll(true);
                     // The direction points away from the car with 0.125 added upward, and it is
                     // scaled by 400 and applied as force now that the body is no longer
                     // kinematic.
                     gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 400);
                     gameObject.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 300);
                     Object.Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
                }
            }
            else if (other.GetComponentInParent<CopCarAi>() != null)
            {
                SetRagdoll(true);
                gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 400);
                gameObject.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 300);
                Object.Instantiate(explosionPrefab, other.transform.position + Vector3.forward*2, transform.rotation);

            }
        }
        // The cooldown starts before anything else, and the 10 damage comes straight off
        // healthCurrent.
        if (other.transform.tag == "Bot" && !attak)
        {
            attak = true;
            ManAI man = other.GetComponent<ManAI>();
            man.healthCurrent -= 10;
            objPh.HitBotMessage(man, 10);
        }
        if (other.transform.tag == "Men" && !attak)
        {
            // The cooldown starts even when the person is already at zero health and takes no hit.
            attak = true;
            PeopleAI man = other.transform.GetComponent<PeopleAI>();
            if (man && man.health > 0)
            {
                man.Push(10);
                objPh.HitMessage(10);
                AudioM.PlaySound(man.soundOnHit);
            }
        }
        if (other.transform.tag == "Destroyable" && !attak)
        {
            attak = true;
            DestroyableBuild dest = other.GetComponent<DestroyableBuild>();
            dest.Dest();
            hittedItem = other.gameObject.GetComponent<ItemInfo>();
            objPh.AddScores(hittedItem);
        }
        if (other.transform.tag == "CarAttack")
            if (other.GetComponentInParent<CarAI>() != null && other.GetComponentInParent<CarAI>().speed > 0)
            {
                SetRagdoll(true);
                gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 400);
                gameObject.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 300);
                Object.Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
            }

        // Cop and military cars hit only while their CopCarAi is on, with a weaker 250 force, and
        // the military case lifts twice as much (up / 4).
        if (other.transform.tag == "CarCop" && other.GetComponentInParent<CopCarAi>().isOn)
        {
            Object.Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
            SetRagdoll(true);
            gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 250);
            gameObject.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 300);
        }
        if (other.transform.tag == "CarMil" && other.GetComponentInParent<CopCarAi>().isOn)
        {
            Object.Instantiate(explosionPrefab, other.transform.position + Vector3.forward * 2, transform.rotation);
            SetRagdoll(true);
            gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 4) * 250);
            GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 300);
        }
    }

    void SetRagdoll(bool setRagdoll)
    {
        // Turning gravity on together with non-kinematic mode lets the forces from a car hit move
        // the body. Turning it off returns control to the transform movement.
        GetComponent<Rigidbody>().useGravity = setRagdoll;
        GetComponent<Rigidbody>().isKinematic = !setRagdoll;
    }
}
