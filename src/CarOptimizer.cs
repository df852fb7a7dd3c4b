/*
 * Once a second, measures each child car's distance to the player. A car farther than 80 units is
 * switched off and deactivated. A car within range that is off and not destroyed is woken, with
 * wake-ups spaced one second apart.
 */
using UnityEngine;
using System.Collections;

public class CarOptimizer : MonoBehaviour {
	
	public Transform player;
    private Transform[] childs;

    private GameObject[] goS;

    private CarAI[] carAI;

    void Start()
    {
		carAI = GetComponentsInChildren<CarAI> ();

		childs = new Transform[carAI.Length];

		goS = new GameObject[carAI.Length];

		for(int i=0; i<carAI.Length;i++)
		{
			childs[i] = carAI [i].transform;
			goS [i] = carAI [i].gameObject;
		}

    }

	private float timerCheckDist;
	private float wakeDelay;
	void Update () {

		timerCheckDist += Time.deltaTime;

		if(timerCheckDist>1f)
		{
			timerCheckDist=0;
			Vector3 pos = player.position;
			wakeDelay = 0;
			for(int i=0; i<childs.Length;i++)
			{
				float dist = Vector2Opti.Distance(pos,childs[i].position);
				if(dist>80)
				{
					if(carAI[i].on)
					{
						carAI[i].on = false;
						goS[i].SetActive(false);
					}
				}
				else
				{
					// wakeDelay grows by one for each car woken in this check, giving delays of 0,
					// 1, 2 seconds and so on.
					if(!carAI[i].on && !carAI[i].isDestr)
					{
						// Set right away, so a later check does not schedule the same car again
						// before its coroutine runs.
						carAI[i].on = true;
						StartCoroutine(onCar(wakeDelay,i));
						wakeDelay++;
					}

				}
			}
		}

	}

	IEnumerator onCar(float t, int i)
	{
		yield return new WaitForSeconds(t);
		goS[i].SetActive(true);
		carAI[i].StartCar();
	}
}
