/*
 * Drives a NavMeshAgent bot through a state machine that Update advances each frame: waiting,
 * chasing a target, fighting, wandering to random points and panicking. Entry methods such as
 * Waiting, RunToTarget, Fight, RandMove and PanicRun set the state and reset its timer, and
 * SetRandomState picks the next behaviour when a phase ends. Targets are the player or another
 * live bot from CrazyBotsController, and hits go through GetDamage, which may make the victim flee
 * or fight back and, at zero health, moves it to the controller's pool and deactivates it. Trigger
 * contacts push loose objects, break destroyable buildings and let vehicles knock the bot over as
 * a physics body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrazyBot : MonoBehaviour
{
    /// <summary>
    /// Height above the bot from which GetRndSpawnPosition casts its downward ray; with the 500
    /// unit ray length the cast reaches 300 units below the bot.
    /// </summary>
    const float _aux_height = 200f; 
    NavMeshAgent agent;
    public int health;
    public int currentHealth;
    public HealthIndicator indicator;
    public ItemType itemType;
    public int minDamage;
    public int maxDamage;
    public float attakTime;
    Transform player;
    public Transform targetTransform;
    public float waitTime;
    public float runToTargetTime;
    public float max_spawn_radius;
    public float min_spawn_radius;
    public LayerMask layer_mask;
    public float minSpeed;
    public float maxSpeed;
    Quaternion initialRotation;

    /// <summary>
    /// Current behaviour, read by Update's switch and written only by the entry methods below,
    /// which also reset the matching timer.
    /// </summary>
    int state;
    //states:
    //0-wait
    //1-runToTarget
    //2-battle
    //3-randMoving
    //4-panic
    public Animator anim;
    float panicTimer;
    /// <summary>
    /// Number of wander legs taken since RandMove reset it; case 3 ends wandering once it passes 7.
    /// </summary>
    int randMoveShetchik;
    float randMoveTimer;
    float waitTimer;
    float runToTargetTimer;
    /// <summary>
    /// Advanced every frame in every state, so a bot that has chased for a while can strike as soon
    /// as it reaches fight range.
    /// </summary>
    float attakTimer;
    void Start()
    {
        // Health is refilled from the configured maximum, and the indicator starts full at 1.
        currentHealth = health;
        // Requires MainConroller.Instance and its player to exist before this Start runs.
        player = MainConroller.Instance.player.transform;
        agent = GetComponent<NavMeshAgent>();
        indicator.Init();
        indicator.value = 1;
        indicator.Show();
        initialRotation = transform.rotation;
    }
    void DealDameagePlayer(int damage)
    {

        Control.AddHP(-1 * damage);
    }
    void Update()
    {
        // Counted before the switch so the attack cooldown keeps running while the bot waits,
        // wanders or chases.
        attakTimer += Time.deltaTime;


        switch (state)
        {
            case 0:
                waitTimer += Time.deltaTime;
                if (waitTimer > waitTime)
                {
                    waitTimer = 0;
                    SetRandomState();
                }
                return;

            case 1:
                runToTargetTimer += Time.deltaTime;
                // The timeout switches to waiting, but the distance check below still runs in the
                // same frame, so a bot already in range goes straight to fighting instead.
                if (runToTargetTimer > runToTargetTime)
                {
                    runToTargetTimer = 0;
                    Waiting();
                }
                if (Vector3.Distance(transform.position, targetTransform.position) < damageDistanse)
                {
                    runToTargetTimer = 0;
                    Fight();
                }
                else
                {
                    // The path is refreshed only every 120th frame, so the agent follows a moving
                    // target with some lag; RunToTarget set the first destination.
                    if (Time.frameCount % 120 == 0)
                    {
                        agent.Resume();
                        agent.SetDestination(targetTransform.position);
                    }
                }
                return;

            case 2:
                // Stopped on every frame of the fight, which also halts any path the chase left
                // running.
                agent.Stop();
                // Range and cooldown are checked only every 30th frame; if the target has moved
                // beyond damageDistanse the bot resumes the chase.
                if (Time.frameCount % 30 == 0)
                {
                    if (Vector3.Distance(transform.position, targetTransform.position) < damageDistanse)
                    {
                        if (attakTimer > attakTime)
                        {
                            Attak();
                            attakTimer = 0;
                        }

                    }
                    else
                    {
                        RunToTarget();
                    }
                }
                return;

            case 3:
                randMoveTimer += Time.deltaTime;
                // Every 4 seconds a new leg starts toward a random point at a random speed. Trace:
                // RandMove sets the counter to 0, ticks 1 to 8 raise it to 8, and the ninth tick,
                // about 36 seconds in, finds it above 7 and picks a new state.
                if (randMoveTimer > 4)
                {
                    if (randMoveShetchik > 7)
                    {
                        SetRandomState();
                    }
                    else
                    {
                        anim.SetFloat("speed", 1);
                        randMoveTimer = 0;
                        randMoveShetchik++;
                        agent.Resume();
                        agent.SetDestination(GetRndSpawnPosition());
                        agent.speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
                    }


                }
                return;

            case 4:
                panicTimer += Time.deltaTime;
                // Panic lasts 5 seconds before a new state is picked; PanicRun set a single
                // destination at full speed.
                if (panicTimer > 5)
                {
                    SetRandomState();
                    panicTimer = 0;
                }
                return;

            default:

                // Any other state value falls back to a fresh random choice.
                SetRandomState();

                return;



        }


    }
    void PanicRun()
    {
        panicTimer = 0;
        state = 4;
        // Flees at maxSpeed toward a random ground point around the bot.
        agent.speed = maxSpeed;
        agent.SetDestination(GetRndSpawnPosition());
        agent.Resume();

        anim.SetFloat("speed", 1);
    }
    void SetRandomState()
    {
        anim.SetFloat("speed", 0);
        int random = UnityEngine.Random.Range(0, 3);
        switch (random)
        {
            case 0:
                FindTarget();
                return;
            case 1:
                RandMove();
                return;
            case 2:
                Waiting();
                return;

            case 3:
                RandMove();
                return;



        }
    }
    public bool isOn = true;
    void RandMove()
    {
        // No destination is set here; the first leg is chosen when case 3's timer passes 4
        // seconds.
        randMoveTimer = 0;
        state = 3;
        randMoveShetchik = 0;
    }
    void FindTarget()
    {
        // With fewer than three live bots the bot waits instead of picking a target.
        if (CrazyBotsController.Instance.aLiveBots.Count < 3)
        {
            Waiting();
            return;
        }
        // Index 0 picks the player. Index n picks aLiveBots[n - 1], up to the last live bot.
        int random = UnityEngine.Random.Range(0, CrazyBotsController.Instance.aLiveBots.Count + 1);
        if (random == 0)
        {
            targetTransform = player;
            RunToTarget();
        }
        else
        {
            // If the roll lands on this bot itself, the method rolls again by calling itself.
            if (CrazyBotsController.Instance.aLiveBots[random - 1] == gameObject)
            {
                FindTarget();
            }
            else
            {
                targetTransform = CrazyBotsController.Instance.aLiveBots[random - 1].transform;
                RunToTarget();
            }
        }
    }



    public void Waiting()
    {
        // Only animation, timer and state change here; the agent's current path is left as it is.
        anim.SetFloat("speed", 0);
        waitTimer = 0;
        state = 0;
    }

    void RunToTarget()
    {
        runToTargetTimer = 0;
        state = 1;
        // Resume reactivates an agent that the fight state stopped; the destination is the
        // target's position at this moment.
        agent.Resume();
        agent.SetDestination(targetTransform.position);

        anim.SetFloat("speed", 1);
    }
    void Fight()
    {

        anim.SetFloat("speed", 0);
        state = 2;
    }
    void Attak()
    {
        // Faces the target before the hit; the int overload of Random.Range excludes maxDamage, so
        // minDamage 5 and maxDamage 10 deal 5 to 9.
        transform.LookAt(targetTransform.position);
        anim.SetTrigger("attak");
        if (targetTransform == player.transform)
        {
            DealDameagePlayer(UnityEngine.Random.Range(minDamage, maxDamage));
        }
        else
        {
            // A bot target takes the hit through its GetDamage with this bot as attacker; false
            // means it was disabled, so this bot picks a new state rather than staying in the
            // fight.
            bool alive = targetTransform.gameObject.GetComponent<CrazyBot>().GetDamage(UnityEngine.Random.Range(minDamage, maxDamage),gameObject);
            if (!alive)
            {
                SetRandomState();
            }
        }
    }
    public int scoresForKilling = 50;


    /// <summary>
    /// Returns false when this hit disables the bot. Otherwise a bot not already chasing the attacker
    /// or fighting either flees (one chance in four, from randnum &lt; 0.5 out of 0 to 2) or turns to
    /// fight the attacker.
    /// </summary>
    public bool GetDamage(int damage,GameObject enemi)
    {


        currentHealth -= damage;

        // Fraction of maximum health for the bar, e.g. 40 of 100 gives 0.4; the float cast keeps
        // the division from rounding down to 0.
        indicator.value = (float)currentHealth / health;
        if (currentHealth <= 0)
        {
            // The bot goes to the pool only if it was still in the live list, so a second lethal
            // hit cannot add it twice.
            if (CrazyBotsController.Instance.aLiveBots.Remove(gameObject)) CrazyBotsController.Instance.poolBots.Add(gameObject);
            gameObject.SetActive(false);
            return false;
        }
        else
        {
            // A bot chasing someone else, or neither chasing nor fighting, reacts to the hit.
            if (state == 1 && targetTransform != enemi.transform || (state != 1 && state != 2))
            {
                runToTargetTimer = 0;
                waitTimer = 0;
                float randnum = UnityEngine.Random.Range(0f, 2f);

                if (randnum < 0.5f)
                {
                    PanicRun();
                }
                else
                {
                    targetTransform = enemi.transform;
                    Fight();
                }

            }
            // Low health overrides the choice above: at 10 or less the bot flees even if it just
            // chose to fight back.
            if (currentHealth <= 10)
            {
                PanicRun();
            }
            return true;
        }
    }

    public void GetDamageFromPlayer(int damage)
    {
        // Player hits change health and the bar but do not trigger the flee-or-fight reaction of
        // GetDamage.
        currentHealth -= damage;

        indicator.value = (float)currentHealth / health;
        if (currentHealth <= 0)
        {
            // A kill by the player counts toward the task item for this bot's itemType.
            MainConroller.Instance.taskController.IncrementItem(itemType);
            if (CrazyBotsController.Instance.aLiveBots.Remove(gameObject)) CrazyBotsController.Instance.poolBots.Add(gameObject);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Samples a point on a ring around the bot between min_spawn_radius and max_spawn_radius and
    /// drops a ray to find ground under it. The 100 sample budget is spent by both ring rejections
    /// and ground misses, and when it runs out the result is Vector3.zero, the world origin.
    /// </summary>
    Vector3 GetRndSpawnPosition()
    {
        var pos = Vector2.zero;
        bool range = false;
        bool hit = false;
        RaycastHit hitInfo = new RaycastHit();
        /// Give it 100 attempts to find a valid point, just to make sure it won't hang the game on error.
        int i = 100;
        while (!hit)
        {
            while (!range)
            {
                pos = UnityEngine.Random.insideUnitCircle * max_spawn_radius;
                // Rejects samples inside the inner radius; comparing squared lengths avoids a
                // square root.
                range = (pos.x * pos.x + pos.y * pos.y) > (min_spawn_radius * min_spawn_radius); /// So important!
                i--;
                if (i <= 0)
                {
                    print("Err");
                    return Vector3.zero;
                }
            }
            // The 2D sample's y becomes the world z offset.
            Vector3 pos3 = new Vector3(pos.x, _aux_height, pos.y) + transform.position;

            //Raycasting
            Ray ray = new Ray(pos3, -Vector3.up);
            Physics.Raycast(ray, out hitInfo, 500f, layer_mask);
            // A point counts only if the hit collider is on layer 0, Unity's Default layer, so
            // hits on other layers in layer_mask are sampled again.
            hit = hitInfo.collider != null && hitInfo.collider.gameObject.layer == 0;
            // Forces a new ring sample for the next attempt.
            range = false;
        }
        return hitInfo.point;
    }


    void OnTriggerEnter(Collider other)
    {
        // Objects tagged IsDynamic get a Rigidbody if they lack one and are thrown at 20 units per
        // second directly away from the bot.
        if (other.transform.tag == "IsDynamic")
        {
            if (other.GetComponent<Rigidbody>() == null)
            {
                other.gameObject.AddComponent<Rigidbody>();
            }

            Vector3 relativePos =  other.transform.position - transform.position;

            Vector3 n = relativePos.normalized;

            //will flows "n" vzryv or smth another
            other.GetComponent<Rigidbody>().velocity = n * 20f;

        }


        if (other.transform.tag == "Car")
        {
            // Only a moving CarAI, with speed above 0, knocks the bot down; a CopCarAi on a
            // Car-tagged collider does so regardless of its state.
            if (other.GetComponentInParent<CarAI>() != null)
            {


                if (other.GetComponentInParent<CarAI>().speed > 0)
                {



                    // Kinematic mode is turned off first because Unity applies no forces to
                    // kinematic bodies; the push points away from the car, tilted up by an eighth,
                    // times 400, with a random spin.
                    SetRagdoll(true);


                    gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 400);
                    gameObject.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 300);
                }
            }
            else
            {
                if (other.GetComponentInParent<CopCarAi>() != null)
                {
                    SetRagdoll(true);


                    gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 400);
                    gameObject.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 300);

                }
            }
        }


        if (other.transform.tag == "Destroyable")
        {
            DestroyableBuild dest = other.GetComponent<DestroyableBuild>();
            // Dest disables the building's colliders and renderer and spawns its debris cubes
            // through CubeManager.
            dest.Dest();

        }


        if (other.transform.tag == "CarAttack")
        {
            if (other.GetComponentInParent<CarAI>() != null)
            {
                if (other.GetComponentInParent<CarAI>().speed > 0)
                {
                    SetRagdoll(true);


                    gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 400);
                    gameObject.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 300);
                }
            }
        }

        if (other.transform.tag == "CarCop")

        {
           
            // Cop and military cars hit only while their isOn flag is set and push with 250; the
            // military push tilts up by a quarter instead of an eighth.
            if (other.GetComponentInParent<CopCarAi>().isOn)
            {
                SetRagdoll(true);


                gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized + Vector3.up / 8) * 250);
                gameObject.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 300);
            }
        }
        if (other.transform.tag == "CarMil")
        {
            if (other.GetComponentInParent<CopCarAi>().isOn)
            {
                SetRagdoll(true);

                gameObject.GetComponent<Rigidbody>().AddForce(((transform.position - other.transform.position).normalized +
                Vector3.up / 4) * 250);
                GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 300);
            }
        }
    }
   /// <summary>
   /// Range both for entering a fight from the chase and for landing each attack.
   /// </summary>
   public float damageDistanse = 2.5f;
 
    void SetRagdoll(bool setRagdoll)
    {
        
        // True makes the bot a falling physics body; false restores kinematic mode and after 2
        // seconds SetOnFeet levels it.
        GetComponent<Rigidbody>().useGravity = setRagdoll;
        GetComponent<Rigidbody>().isKinematic = !setRagdoll;

        if (!setRagdoll) {  StartCoroutine(SetOnFeet()); }
    }
    IEnumerator SetOnFeet()
    {
        yield return new WaitForSeconds(2);
        // Restores the starting pitch and roll but keeps the current heading, so the bot stands
        // upright facing where it ended up.
        transform.eulerAngles = new Vector3(initialRotation.eulerAngles.x, transform.eulerAngles.y, initialRotation.eulerAngles.z);
    }



    
}
