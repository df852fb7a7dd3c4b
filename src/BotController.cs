/*
 * Keeps a changing set of pooled NPC objects around the player. Init stores the singleton and
 * starts a loop that, every respawn_cd seconds, returns objects that are too far away to the pool
 * and spawns at most one new object while fewer than max_objects are out. A new object gets a
 * random pool key and a ground point in a ring around the player, and is wrapped in an NPCNode.
 * all_inited_npc keeps every node ever created, so an object reused from the pool is subscribed
 * only once. objects_spawned holds only the objects that are out now. Init must run before any
 * spawn method touches the lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BotController : MonoBehaviour {
    /// <summary>
    /// The downward spawn ray starts this far above the player and is 500 long, so ground must lie
    /// within 500 units below that start point.
    /// </summary>
    const float _aux_height = 200;

	public static BotController Instance;
    public float max_spawn_radius, min_spawn_radius;
    /// <summary>
    /// This is compared against squared distance, so a despawn radius of 100 is entered as 10000.
    /// </summary>
    public float destroy_radius_sqr;
    public int max_objects;

    public float respawn_cd;


    public LayerMask layer_mask;

    /// <summary>
    /// These are the pool keys for regular spawns, and the array must hold at least one key, since
    /// an empty array makes the index lookup throw.
    /// </summary>
    public string[] keys;

    MonoPull pull;

    List<NPCNode> objects_spawned;
    List<NPCNode> all_inited_npc;

    Transform player;


    public void Init()
    {
        Instance = this;
        objects_spawned = new List<NPCNode>();
        all_inited_npc = new List<NPCNode>();
        this.pull = MonoPull.Instance;
        player = MainConroller.Instance.player.transform;

        StartCoroutine("cr_SpawnCD");
    }

    IEnumerator cr_SpawnCD()
    {

        while(true)
        {
            // A new wait object is built on each pass, so a change to respawn_cd takes effect on
            // the next cycle.
            var wait = new WaitForSeconds(respawn_cd);




            // Walks backwards, since ReturnInPull removes the node from this list.
            for (int i = objects_spawned.Count - 1; i >= 0; i--)
            {
                // If any tracked object has been destroyed, the whole list is replaced with an
                // empty one, which forgets the remaining entries without returning them to the
                // pool.
                if (objects_spawned[i].obj == null)
                {
                    objects_spawned = new List<NPCNode>();
                    break;
                }           

                if (Vector3.SqrMagnitude(objects_spawned[i].position - player.position) > destroy_radius_sqr)
                    ReturnInPull(objects_spawned[i]);
            }


            // Only one object spawns per cycle, so filling from 0 to max_objects = 10 with
            // respawn_cd = 2 takes at least 20 seconds, and a failed position search uses up that
            // cycle.
            if(objects_spawned.Count < max_objects)
            {
                Spawn();
            }

           

            yield return wait;
        }

    }

    void ReturnInPull(NPCNode node)
    {
        pull.Return(node.obj, node.pull_key);
        objects_spawned.Remove(node);
    }


    void Spawn()
    {
        bool err;
        Vector3 spawnPos = GetRndSpawnPosition(out err);

        if (err)
            return;

        string poolKey = GetRndObject();

        GameObject obj = pull.Pop(poolKey);

        obj.transform.position = spawnPos;

        IInterractible interr = obj.GetComponent<IInterractible>();

        // The pool may hand back an object seen before; the reference lookup finds its node, so
        // OnInit and the OnDeath subscription happen once per object.
        NPCNode node = all_inited_npc.Find(x => x.obj == obj);

        if(node == null)
        {
            node = new NPCNode(obj, poolKey);
            all_inited_npc.Add(node);
            interr.OnDeath += OnItemDeath;

            node.inited = true;

            if (OnInit != null)
                OnInit(interr);
        }


        objects_spawned.Add(node);

        if (OnSpawn != null)
            OnSpawn(interr);

    }

    public event System.Action<IInterractible> OnDeath;
    public event System.Action<IInterractible> OnInit;
    public event System.Action<IInterractible> OnSpawn;

    public event System.Action<IInterractible> OnEated;


    /// <summary>
    /// This handles OnDeath from every object ever spawned, and ignores senders that are not out
    /// now, such as one already returned to the pool.
    /// </summary>
    public void OnItemDeath(IInterractible sender)
    {
        var node = objects_spawned.Find(x => x.obj == sender.ReturnGameObject());

        if (node == null)
            return;

        ReturnInPull(node);

        if (OnEated != null)
            OnEated(node.NPC);

    }

    /// <summary>
    /// The loop does not change the list, so forward iteration is fine here, and the list is
    /// emptied afterwards.
    /// </summary>
    void Clear()
    {
        for (int i = 0; i < objects_spawned.Count; i++)
        {
            pull.Return(objects_spawned[i].obj, objects_spawned[i].pull_key);
        }

        objects_spawned.Clear();
    }


    /// <summary>
    /// The limit of 100 in count covers every offset sample in the whole search, not each raycast.
    /// After 100 samples it sets error and returns Vector3.zero. With a min radius of 20 and a max
    /// of 40, about 75% of samples land in the ring, since 1 − (20/40)² = 0.75.
    /// </summary>
    Vector3 GetRndSpawnPosition(out bool error)
    {
        error = false;

        Vector2 pos = new Vector2(); ;
        bool inRadius = false;
        bool isGrounded = false;

        RaycastHit hit = new RaycastHit();


        int count = 100;
        while (!isGrounded)
        {
            while (!inRadius)
            {
                pos = Random.insideUnitCircle * max_spawn_radius;
                // Squared lengths avoid a square root. For example, pos (3,4) has a squared length
                // of 25, which is not above 6² = 36, so the sample is drawn again.
                inRadius = pos.x * pos.x + pos.y * pos.y > min_spawn_radius * min_spawn_radius;


                count--;
                if (count <= 0)
                {
                    error = true;
					print ("Err");
                    return Vector3.zero;
                }
            }

            // The offset's y goes to world z, so the ring lies flat around the player.
            Vector3 startPos = new Vector3(pos.x, _aux_height, pos.y) + MainConroller.Instance.player.transform.position;

            Ray ray = new Ray(startPos, -Vector3.up);
            Physics.Raycast(ray, out hit, 500,layer_mask);

            // layer_mask decides what the ray can hit, but only a hit on layer 0 counts as ground;
            // a miss leaves the collider null and forces a new sample.
            isGrounded = hit.collider != null && hit.collider.gameObject.layer == 0;
            // This is reset so that the next pass draws a fresh offset.
            inRadius = false;
        }
        

        return hit.point;
    }
	
	string GetRndObject()
    {
        return keys[Random.Range(0, keys.Length)];

    }

	/// <summary>
	/// Works like Spawn, but the caller chooses the pool key; the result counts toward max_objects
	/// and is despawned by distance like any other object.
	/// </summary>
	public void SpawnCops(string name, int id)
	{
        bool err;
        Vector3 spawnPos = GetRndSpawnPosition(out err);

        if (err)
            return;

        string poolKey = name;

        GameObject obj = pull.Pop(poolKey);

        obj.transform.position = spawnPos;

        IInterractible interr = obj.GetComponent<IInterractible>();

        NPCNode node = all_inited_npc.Find(x => x.obj == obj);

        if(node == null)
        {
            node = new NPCNode(obj, poolKey);
            all_inited_npc.Add(node);
            interr.OnDeath += OnItemDeath;

            node.inited = true;

            if (OnInit != null)
                OnInit(interr);
        }


        objects_spawned.Add(node);

        if (OnSpawn != null)
            OnSpawn(interr);

	}

	

    /// <summary>
    /// Pairs an object with the key of the pool it came from, so Return sends it back to the right
    /// pool, and caches its IInterractible at construction.
    /// </summary>
    class NPCNode
    {
        public GameObject obj;
        public string pull_key;

        public bool inited;

        IInterractible npc;

        public NPCNode(GameObject obj, string pull_key)
        {
            this.obj = obj;
            this.pull_key = pull_key;
            npc = obj.GetComponent<IInterractible>();
        }

        public Vector3 position { get { return obj.transform.position; } }

        public IInterractible NPC
        {
            get
            {
                return npc;
            }
        }
    }

}
