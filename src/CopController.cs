/*
 * Turns aggroLvl into a wanted level of 0 to 5 stars once a second, by comparing it against the
 * ascending thresholds in forStars and forStars5. When the level changes, CreateCops sets per-type
 * quotas and spawn cooldowns and pulses the star icons. Update then spawns each of the five
 * pursuer types whenever its list is under quota and its timer has passed the cooldown. Spawn
 * finds ground by raycasting down near the player and adds the new object to its type's list;
 * CopCarAi removes entries when pursuers are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopController : MonoBehaviour {

	/// <summary>
	/// Spawn rays start this far above the player. With the 500-unit ray length, ground down to 300
	/// units below the player can be reached.
	/// </summary>
	private const float _aux_height = 200;

	public static CopController Instance;

	/// <summary>
	/// Live pursuers of each type. Update compares these Counts with the quotas, so an entry left
	/// in a list keeps its slot taken.
	/// </summary>
	public List<GameObject> copsCar = null;

	public List<GameObject> cops = null;

	public List<GameObject> militaryCar = null;

	public List<GameObject> military = null;

	public List<GameObject> godzilas = null;


	public List<GameObject> copsCar2 = null;

	public List<GameObject> cops2 = null;

	public List<GameObject> militaryCar2 = null;

	public List<GameObject> military2 = null;

	public List<GameObject> godzilas2 = null;


	/// <summary>
	/// Read here only by UpdateStars, once a second.
	/// </summary>
	public float aggroLvl = 0;
	int stars = 0;
	/// <summary>
	/// PulseStars indexes up to count-1, so five stars need at least 5 icons here.
	/// </summary>
	public GameObject[] star;
    /// <summary>
    /// Per-type quotas, i.e. the largest list count before spawning stops. They stay zero until a
    /// level sets them.
    /// </summary>
    int star1cop = 0;
	int star2copCar = 0;
	int star3militari = 0;
    int star4militariCar = 0;
    int star5godzila = 0;

    /// <summary>
    /// Seconds between spawns of each type. CreateCops overwrites only the ones its level uses, and
    /// the rest keep their earlier values.
    /// </summary>
    public float star1spawnCD;
    public float star2spawnCD;
    public float star3spawnCD;
    public float star4spawnCD;
    public float star5spawnCD;


    /// <summary>
    /// x, y, z and w are the lower bounds for 1 to 4 stars, and forStars5 is the bound for 5. For
    /// example, with (10,20,30,40) and 50, an aggroLvl of 25 fails &lt;10 and &lt;20, passes
    /// &lt;30, and gives 2 stars.
    /// </summary>
    public Vector4 forStars;
    public float forStars5;

    public GameObject[] prefabs;

	public float max_spawn_radius;
	public float min_spawn_radius;

	public LayerMask layer_mask;

	/// <summary>
	/// Seconds since each type's last spawn attempt. They keep counting while the quota is zero, so
	/// the first spawn after a level rise can come at once.
	/// </summary>
	float timer1 = 0;
	float timer2 = 0;
	float timer3 = 0;
	float timer4 = 0;
    float timer5 = 0;

    void Awake()
	{
		// Set in Awake, so scripts that read Instance in Start or later find it.
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(UpdateStars());
	}

	IEnumerator UpdateStars()
	{
		// Taken before the wait, so the value computed after it can be compared to detect a
		// change.
		int oldStars = stars;
		yield return new WaitForSeconds(1);
        if (aggroLvl < forStars.x)
        {
            stars = 0;
        }
        else if (aggroLvl < forStars.y)
        {
            stars = 1;
        }
		else if(aggroLvl < forStars.z)
        {
            stars = 2;
        }
		else if(aggroLvl < forStars.w)
		{
			stars = 3;
		}
        else if (aggroLvl < forStars5)
        {
            stars = 4;
        }
        else
        {
            stars = 5;
        }
        
        // Only a change calls CreateCops, so while the level stays at its starting 0, the quotas
        // stay zero.
        if(oldStars != stars)
		{
			CreateCops();
		}

		// Starting itself again gives a 1-second polling loop, which ends when the object is
		// deactivated or destroyed.
		StartCoroutine(UpdateStars());
	}

	void CreateCops()
	{
        // Each level sets only its own quotas, so those of a higher level it falls from are
        // cleared first.
        star1cop = star2copCar = star3militari = star4militariCar = star5godzila = 0;
        switch (stars)
        {
            case 0:
                Debug.Log("lol bliat");
                // With count 0, PulseStars lights nothing and only switches every icon off.
                StartCoroutine(PulseStars(0));
                break;

            case 1:
                star1cop = 5;
                star1spawnCD = 10;
                StartCoroutine(PulseStars(1));
                break;

            case 2:
                star1cop = 7;
                star2copCar = 2;
                star1spawnCD = 10;
                star2spawnCD = 10;
                StartCoroutine(PulseStars(2));
                break;

            case 3:
                star1cop = 10;
                star2copCar = 3;
                star3militari = 5;
                star1spawnCD = 7;
                star2spawnCD = 7;
                star3spawnCD = 7;
                StartCoroutine(PulseStars(3));
                break;

            case 4:
                
                star1cop = 12;
                star2copCar = 5;
                star3militari = 10;
                star4militariCar = 4;
                star1spawnCD = 7;
                star2spawnCD = 7;
                star3spawnCD = 7;
                star4spawnCD = 7;
                StartCoroutine(PulseStars(4));
                break;
            case 5:
                star1cop = 12;
                star2copCar = 5;
                star3militari = 10;
                star4militariCar = 10;
                star5godzila = 2;
                star1spawnCD = 7;
                star2spawnCD = 7;
                star3spawnCD = 7;
                star4spawnCD = 7;
                star5spawnCD = 20;
                StartCoroutine(PulseStars(5));
                break;
        }

	}
	/// <summary>
	/// The first count star icons blink 7 times at 0.4-second intervals, then stay lit; the others go
	/// out. star must hold at least count entries.
	/// </summary>
	IEnumerator PulseStars(int count)
	{
		// Seven cycles of two 0.4-second waits make the pulse last 5.6 seconds.
		for (int i = 0; i < 7; i++)
		{
			yield return new WaitForSeconds(0.4f);

			for (int k = count - 1; k >= 0; k--)
			{
				star[k].SetActive(true);
			}

			yield return new WaitForSeconds(0.4f);

			// The off pass clears every icon, not only the first count, so icons left lit by a
			// higher level go dark.
			for (int k = star.Length - 1; k >= 0; k--)
			{
				star[k].SetActive(false);
			}

		}

		for (int k = count - 1; k >= 0; k--)
        {
			star[k].SetActive (true);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		timer1 += Time.deltaTime;
		timer2 += Time.deltaTime;
		timer3 += Time.deltaTime;
		timer4 += Time.deltaTime;
        timer5 += Time.deltaTime;

        // Each type spawns at most once per cooldown. At 3 stars with no cops, 10 cops take
        // roughly 10 × 7 = 70 seconds. The timer resets even when Spawn finds no position.
        if (cops.Count < star1cop && timer1 > star1spawnCD)
		{
			Spawn (0);
			timer1 = 0;
		}
		if (copsCar.Count < star2copCar && timer2 > star2spawnCD)
		{
			Spawn (1);
			timer2 = 0;
		}
		if (military.Count < star3militari && timer3 > star3spawnCD)
		{
			Spawn (2);
			timer3 = 0;
		}
		if (militaryCar.Count < star4militariCar && timer4 > star4spawnCD)
		{
			Spawn (3);
			timer4 = 0;
		}
        if (godzilas.Count < star5godzila && timer5 > star5spawnCD)
        {
            Spawn(4);
            timer5 = 0;
        }
    }

	/// <summary>
	/// id picks the prefab and the list: 0 cops, 1 copsCar, 2 military, 3 militaryCar, 4 godzilas.
	/// An id past the end of prefabs is ignored.
	/// </summary>
	void Spawn(int id)
	{
		bool err;
		Vector3 spawnPos = GetRndSpawnPosition(out err);
		if (err)
			return;

		if(id + 1> prefabs.Length)
			return;


		GameObject cop = Instantiate(prefabs[id]);
		cop.transform.position = spawnPos;
        // New pursuers are parented under this controller.
        cop.transform.SetParent(gameObject.transform);

		cop.SetActive(true);

		switch (id)
		{
		case 0:
			Instance.cops.Add (cop);
			// Prefabs 0, 2 and 4 need a ManAI and 1 and 3 a CopCarAi, or GetComponent returns null
			// and the isOn assignment throws.
			cop.GetComponent<ManAI>().isOn = true;
			break;
		case 1:
			Instance.copsCar.Add (cop);
			cop.GetComponent<CopCarAi>().isOn = true;
			break;
		case 2:
			cop.GetComponent<ManAI>().isOn = true;
			Instance.military.Add (cop);
			break;
		case 3:
			Instance.militaryCar.Add (cop);
			cop.GetComponent<CopCarAi>().isOn = true;
			break;
		case 4:
			
			Instance.godzilas.Add (cop);
			cop.GetComponent<ManAI>().isOn = true;
			break;
		}
	}

	/// <summary>
	/// Samples points in a ring around the player, raycasts down from _aux_height, and accepts the
	/// first hit whose object is on layer 0. Only ring samples use up the 100-try budget, and every
	/// pass uses at least one, so at most 100 rays are cast. After that it reports an error and
	/// returns Vector3.zero.
	/// </summary>
	Vector3 GetRndSpawnPosition(out bool error)
	{
		error = false;
		Vector2 pos = Vector2.zero;
		bool inRadius = false;
		bool isGrounded = false;

		RaycastHit hit = new RaycastHit();

		int count = 100;

		while (!isGrounded)
		{
			while (!inRadius)
			{
				pos = Random.insideUnitCircle * max_spawn_radius;
				// Rejection sampling: a point in the max-radius disc is redrawn if it lies inside
				// the min radius. With max 50 and min 20, (10,10) gives 200 < 400 and is rejected.
				inRadius = (pos.x * pos.x + pos.y * pos.y) > (min_spawn_radius * min_spawn_radius);

				count--;
				if (count <= 0)
				{
					error = true;
					print("Err");
					return Vector3.zero;
				}
			}

			Vector3 startPos = new Vector3(pos.x, _aux_height, pos.y) + MainConroller.Instance.player.transform.position;

			Ray ray = new Ray(startPos, -Vector3.up);

			Physics.Raycast(ray, out hit, 500, layer_mask);

			// Layer 0 is Unity's Default layer. A miss, or a hit on another layer in layer_mask,
			// leads to a new sample.
			isGrounded = hit.collider != null && hit.collider.gameObject.layer == 0;

			// Cleared so the next pass draws a fresh point.
			inRadius = false;
		}

		// The spawn position is the ground hit point itself, with no added height.
		return hit.point;
	}
}
