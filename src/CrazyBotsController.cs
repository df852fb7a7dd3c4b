/*
 * Keeps up to numberBots wandering bots alive around a fixed area. Update counts a timer while the
 * live list is short and spawns one bot each time respavnCd elapses. Each spawn takes a pooled
 * object if one exists, or else instantiates the chosen prefab. It then places the bot on ground
 * found by a downward ray from a random point in a ring, and tells it to wait.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrazyBotsController : MonoBehaviour {

    public static CrazyBotsController Instance;

    public GameObject[] prefabs;     // ботов
    public List<GameObject> aLiveBots;
    public List<GameObject> poolBots;
    public float max_spawn_radius;
    public float min_spawn_radius;
    const float _aux_height = 200f;
    public LayerMask layer_mask;
    private float timer ;
    public int numberBots;
    public float respavnCd = 1f;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        if (aLiveBots.Count < numberBots)
        {
            // With respavnCd 1, at most one bot appears per second until numberBots is reached.
            timer += Time.deltaTime;
            if (timer > respavnCd)
            {
                timer = 0;
                SpavnBot(UnityEngine.Random.Range(0, prefabs.Length));
            }
        }
    }

    private void SpavnBot(int id)
    {
        bool error;
        // When no ground point is found, this spawn is skipped and the timer starts over.
        var _position = GetRndSpawnPosition(out error);
        if (error) return;

        // Rejects an id outside prefabs; a pooled bot is then reused whatever id was requested.
        if (id + 1 > prefabs.Length) return;

        GameObject bot;
        if (poolBots.Count > 0)
        {
            // Takes the last pooled entry, so the pool shrinks from its end.
            bot = poolBots[poolBots.Count - 1];
            poolBots.Remove(bot);
            // A pooled bot died, so it comes back with full health.
            bot.GetComponent<CrazyBot>().currentHealth = bot.GetComponent<CrazyBot>().health;

        }
        else
        {
            bot = Instantiate(prefabs[id]);
        }
        // The bot must carry a CrazyBot component.
        aLiveBots.Add(bot);
        bot.transform.position = _position;
        bot.transform.SetParent(this.gameObject.transform);
        bot.SetActive(true);
        bot.GetComponent<CrazyBot>().Waiting();
    }

    private Vector3 GetRndSpawnPosition(out bool error)
    {
        error = false;
        Vector2 _position_on_circle = new Vector2();
        bool _inside = false, _point_found = false;
        RaycastHit _hit = new RaycastHit();
        int safety = 100;

        while (!_point_found)
        {
            while (!_inside)
            {
                // A radius drawn between min and max is scaled by a point inside the unit circle,
                // so the result can fall short of min. With min 10 and max 30, a radius of 20
                // times a point at distance 0.4 gives 8 and is redrawn.
                _position_on_circle = Random.insideUnitCircle * Random.Range(min_spawn_radius, max_spawn_radius);
                _inside = _position_on_circle.x * _position_on_circle.x + _position_on_circle.y * _position_on_circle.y > min_spawn_radius * min_spawn_radius;
                // safety is shared by every sample across all raycast retries, so at most 100
                // points are tried before giving up.
                safety--;

                if (safety <= 0)
                {
                    error = true;
                    print("Err");
                    return Vector3.zero;
                }
            }

            // The ray starts high above the sample point, shifted by fixed x and z offsets, and is
            // cast 500 units down against layer_mask.
            var _spawn_ray_origin = new Vector3(_position_on_circle.x - 13.1f, _aux_height, _position_on_circle.y - 101.6f);
            var _spawn_ray = new Ray(_spawn_ray_origin, -Vector3.up);

            Physics.Raycast(_spawn_ray, out _hit, 500, layer_mask);
            // _point_found turns true, ending the search, only when the ray
            // hits a collider on layer 0.
            _point_found = _hit.collider != null && _hit.collider.gameObject.layer == 0;
            _inside = false;
        }

            return _hit.point;
        
    }
}
