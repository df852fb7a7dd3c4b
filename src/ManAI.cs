/*
 * Drives a character on a NavMeshAgent as a small state machine: state 0 roams between waypoints,
 * 1 flees to random spots, and 2 chases the player and starts the Attack coroutine within reach.
 * Update picks the target for the current state and sends it to the agent each frame. It also puts
 * the character to sleep when the player is far away and wakes it when the player returns. When
 * healthCurrent reaches zero the character counts as a kill, leaves the cop lists, hides after
 * three seconds and is revived 240 seconds later. Outside callers switch the AI off and on through
 * Shvashen, Eats, Kinuli and SetState.
 */
using UnityEngine;
using System.Collections;
using System;

public class ManAI : MonoBehaviour
{
    NavMeshAgent agent;
    public Vector3 target;
    public GameObject curNode;
    public bool isOn = true;
    public int health = 10;
    public int state;
    public int scoresForKilling = 7;
    public Animator anim;

    /// <summary>
    /// Starts equal to health; the indicator shows healthCurrent divided by health.
    /// </summary>
    public int healthCurrent;
    public HealthIndicator indicator;

    private Transform player;
    /// <summary>
    /// Set when the player is over 75 units away; while set, Update only checks whether to wake.
    /// </summary>
    private bool sleep;
    /// <summary>
    /// Cleared for the roughly one second an Attack coroutine runs, so only one attack runs at a
    /// time.
    /// </summary>
    private bool canAttack = true;
    public string typeName;
    public ItemType itemType;

    public string soundDog;
    /// <summary>
    /// Counted by other code; above 2, a request to chase turns into fleeing instead.
    /// </summary>
    public int headButted = 0;
    public int butterNum = 0;
    public int damage;

    /// <summary>
    /// With itsCop set, picks which CopController list, 0 to 4, SetInactive removes this object
    /// from.
    /// </summary>
    public int id = 9;
    public float agroDistanse = 15f;

    System.Random randomNode;

    public bool itsCop;


    public GameObject explosionPrefab;
    public bool onFire;


    /// <summary>
    /// Caches the player transform and the agent, aims at the starting waypoint if one is set and
    /// shows a full health bar.
    /// </summary>
    void Start()
    {
        healthCurrent = health;
        player = MainConroller.Instance.player.transform;
        randomNode = new System.Random();
        agent = GetComponent<NavMeshAgent>();
        if (curNode != null)
            target = curNode.transform.position;

        anim.SetFloat("speed", 1.1f);
        indicator.Init();
        indicator.value = 1;
        indicator.Show();
    }

    /// <summary>
    /// Halts the agent and faces the player, waits 0.3 seconds, and damages the player only if
    /// still within 2.5 units. After another 0.7 seconds it allows the next attack.
    /// </summary>
    IEnumerator Attack()
    {
        canAttack = false;
        // Range with ints excludes the upper bound, so roll is 0 or 1 and the animation plays
        // about half the time.
        int roll = UnityEngine.Random.Range(0, 2);
        anim.SetFloat("speed", 0);
        agent.Stop();
        SetState(3);
        transform.LookAt(player.position);
        // Keeps only the yaw so the character does not tilt up or down toward the player.
        transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
        if (roll == 0)
        {
            anim.SetTrigger("Attack");
        }
        yield return new WaitForSeconds(0.3f);
        if (Vector3.Distance(player.position, transform.position) < 2.5f)
        {
            if (typeName == "police")
            {
                GameObject.Find("soundKick").GetComponent<AudioSource>().Play();
            }
            DealDameage(damage);
        }

        yield return new WaitForSeconds(0.7f);

        canAttack = true;
        // Goes back to chasing, its agent resumed, only if the character was not disabled or killed
        // meanwhile, since both turn the agent off.
        if (isOn)
        {
            SetState(2);
            agent.Resume();
        }
    }

    void DealDameage(int damage)
    {
        // Damage goes to Control.AddHP as a negative amount, so damage 3 removes 3 HP.
        Control.AddHP(-1 * damage);
    }

    void Update()
    {
        if (isOn)
        {
            if (!sleep)
            {
                //四个阶段：  1混乱状态，2攻击，3警惕&愤怒状态，灰色状态走来走去
                if (state == 0)
                {
                    // Coming within 3 units of the waypoint moves on to a random neighbouring one.
                    if (Vector3.Distance(transform.position, target) < 3)
                    {
                        FindNewNode();
                    }
                    // The aggro check runs only every 120th frame, so noticing a player inside
                    // agroDistanse can lag by up to 120 frames.
                    if (Time.frameCount % 120 == 0)
                    {
                        if (Vector3.Distance(transform.position, player.position) < agroDistanse)
                        {
                            SetState(2);
                        }
                    }
                }
                else if (state == 1)
                {
                    // A 1 in 160 chance each frame picks a new flee point; integer Range gives
                    // offsets from -80 to 79 on X and Z.
                    if (UnityEngine.Random.Range(0, 160) == 1)
                    {
                        target = transform.position + new Vector3(UnityEngine.Random.Range(-80, 80), 0, UnityEngine.Random.Range(-80, 80));
                    }
                }
                else if (state == 2)
                {
                    // Aims 2 units back from the player along this character's facing, a point
                    // between the two while it faces the player.
                    target = player.position - gameObject.transform.forward * 2;
                    // Every 10th frame, an attack starts if none is running and the player is
                    // within 4 units.
                    if (Time.frameCount % 10 == 0)
                    {
                        if (canAttack)
                        {

                            if (Vector3.Distance(player.position, transform.position) < 4)
                            {
                                StartCoroutine("Attack");

                            }
                        }
                    }
                }
                // Whatever target the branches above left is sent to the agent every frame, in
                // every state.
                agent.SetDestination(target);
                // Sleep starts beyond 75 units but waking needs under 70, so a player near the
                // boundary does not toggle it back and forth.
                if (Time.frameCount % 200 == 0)
                {
                    if (Vector3.Distance(transform.position, player.position) > 75)
                    {
                        sleep = true;
                        anim.SetFloat("speed", 0);
                        agent.Stop();
                    }
                }

                // For example, healthCurrent 4 of health 10 shows 0.4.
                indicator.value = (float)healthCurrent / health;
                if (healthCurrent <= 0)
                {
                    // Setting isOn false stops this whole block from running again until
                    // Ressurection sets it back.
                    isOn = false;
                    agent.Stop();
                    GetComponent<NavMeshAgent>().enabled = false;
                    Invoke("Ressurection", 240);
                    indicator.value = 0;
                    indicator.Hide();
                    // Each kill counts both the character's own item type and the generic Man
                    // item.
                    MainConroller.Instance.taskController.IncrementItem(itemType);
                    MainConroller.Instance.taskController.IncrementItem(ItemType.Man);
                    StartCoroutine(SetInactive());
                }
            }
            else
            {
                // While asleep only this distance check runs, every 30th frame; waking returns the
                // character to roaming.
                if (Time.frameCount % 30 == 0)
                {
                    if (Vector3.Distance(transform.position, player.position) < 70)
                    {
                        sleep = false;
                        SetState(0);
                        agent.Resume();
                        anim.SetFloat("speed", 1.1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// With itsCop, removes this object from the CopController list chosen by id. It then passes
    /// the object to the player's ObjectPhysics.UdaliMi and hides it after 3 seconds.
    /// </summary>
    IEnumerator SetInactive()
    {
        if (itsCop)
        {
            switch (id)
            {
                case 0:
                    CopController.Instance.cops.Remove(this.gameObject);
                    break;
                case 1:
                    CopController.Instance.copsCar.Remove(this.gameObject);
                    break;
                case 2:
                    CopController.Instance.military.Remove(this.gameObject);
                    break;
                case 3:
                    CopController.Instance.militaryCar.Remove(this.gameObject);
                    break;
                case 4:
                    CopController.Instance.godzilas.Remove(this.gameObject);
                    break;
            }
        }
        MainConroller.Instance.player.GetComponent<ObjectPhysics>().UdaliMi(gameObject);
        yield return new WaitForSeconds(3);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes the death: re-activates the object, refills health, re-enables the agent and
    /// indicator and turns the AI back on.
    /// </summary>
    void Ressurection()
    {
        gameObject.SetActive(true);
        healthCurrent = health;
        GetComponent<NavMeshAgent>().enabled = true;
        agent.Resume();
        isOn = true;
        indicator.Init();
        indicator.value = 1;
        indicator.Show();
    }

    /// <summary>
    /// Picks a random entry of the current waypoint's possibleNodes, rolling again while it equals
    /// curNode, and makes it the new target.
    /// </summary>
    void FindNewNode()
    {
        int pick;
        var allNodes = curNode.GetComponent<Waypoint>().possibleNodes;
        do
        { pick = randomNode.Next(0, allNodes.Length); } while (curNode == allNodes[pick]);
        curNode = allNodes[pick].gameObject;
        target = curNode.transform.position;
    }

    /// <summary>
    /// Each handled value sets state, agent speed (2 walking, 6 fleeing, 4.5 chasing) and the
    /// animation speed.
    /// </summary>
    public void SetState(int newState)
    {
        if (newState == 0)
        {
            anim.SetFloat("speed", 1.1f);
            state = 0;
            agent.speed = 2;
        }
        // Fleeing plays the dog or scream sound, then runs at speed 6 toward a random point offset
        // -70 to 69 on X and Z.
        if (newState == 1)
        {//руинед
            if (typeName == "dog")
            {
                GameObject.Find("soundDog").GetComponent<AudioSource>().Play();
            }
            else
            {
                GameObject.Find("soundManScream").GetComponent<AudioSource>().Play();
            }
            anim.SetFloat("speed", 1.1f);
            state = 1;
            agent.speed = 6;
            target = transform.position + new Vector3(UnityEngine.Random.Range(-70, 70), 0, UnityEngine.Random.Range(-70, 70));
        }
        if (newState == 2)
        {
            // A character head-butted 3 or more times flees instead of chasing, so headButted 3
            // lands in state 1 here.
            if (headButted > 2)//поимели
            {
                if (typeName == "dog")
                {
                    GameObject.Find("soundDog").GetComponent<AudioSource>().Play();
                }
                else
                {
                    GameObject.Find("soundManScream").GetComponent<AudioSource>().Play();
                }

                anim.SetFloat("speed", 1.1f);
                state = 1;
                agent.speed = 6;
                target = transform.position + new Vector3(UnityEngine.Random.Range(-70, 70), 0, UnityEngine.Random.Range(-70, 70));
            }
            else
            {
                anim.SetFloat("speed", 1.1f);
                state = 2;
                agent.speed = 4.5f;
            }
        }
    }

    /// <summary>
    /// Switches the AI and its agent off; Eats or OnTriggerEnter turn them back on.
    /// </summary>
    public void Shvashen()
    {
        isOn = false;
        GetComponent<NavMeshAgent>().enabled = false;
    }

    /// <summary>
    /// Untags the object, marks it onFire and adds a trigger of radius 1.5, so the next non-player
    /// contact reaches OnTriggerEnter.
    /// </summary>
    public void Kinuli()
    {
        gameObject.tag = "Untagged";
        onFire = true;
        SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 1.5f;

    }

    /// <summary>
    /// Counts horse, dog and cat as an eaten animal and every other type as an eaten human, then
    /// re-enables the AI.
    /// </summary>
    public void Eats()
    {
        if (((itemType == ItemType.Horse) || (itemType == ItemType.Dog)) || (itemType == ItemType.Cat))
        {
            MainConroller.Instance.taskController.IncrementItem(ItemType.EatAnimal);
        }
        else
        {
            MainConroller.Instance.taskController.IncrementItem(ItemType.EatHumen);
        }

        isOn = true;
        GetComponent<NavMeshAgent>().enabled = true;
    }

    /// <summary>
    /// Reacts only while onFire and only to non-player colliders; the contact ends the flight,
    /// makes the rigidbody kinematic and restores the AI.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (onFire && other.tag != "Player")
        {


            if (health <= 0)
            {
                MainConroller.Instance.taskController.IncrementItem(itemType);
                MainConroller.Instance.taskController.IncrementItem(ItemType.Man);
                Instantiate(explosionPrefab, transform.position, transform.rotation);

                StartCoroutine(SetInactive());
                Destroy(this.gameObject);
                Invoke("DestroyProjectile", 1f);

            }
            onFire = false;
            gameObject.GetComponent<Rigidbody>().isKinematic = true;
            isOn = true;
            GetComponent<NavMeshAgent>().enabled = true;
        }
    }

    /// <summary>
    /// Runs the same death steps as Update: stop, schedule Ressurection in 240 seconds, hide the
    /// indicator, count the kill and start SetInactive.
    /// </summary>
    void DestroyProjectile()
    {
        Debug.Log("smeeeert!");
        isOn = false;
        agent.Stop();
        GetComponent<NavMeshAgent>().enabled = false;
        Invoke("Ressurection", 240);
        indicator.value = 0;
        indicator.Hide();
        MainConroller.Instance.taskController.IncrementItem(ItemType.Man);
        MainConroller.Instance.taskController.IncrementItem(itemType);
        StartCoroutine(SetInactive());
    }
}
