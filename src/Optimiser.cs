using UnityEngine;


/*
Скрипт оптимизации людей в городе на сцене.

Управляет скриптами "PeopleAI.cs" основываясь на расстоянии до "игрока".

Раз в 30 кадров проверяет расстояние до игрока: за пределами радиуса "60" метров
отключает людей и их геймобъекты, в пределах радиуса - включает их обратно.

Также вызывает процедуру "обновления" людей
*/

public class Optimiser : MonoBehaviour 
{
    // ищем игрока
    public Transform player;

    // записываем все в этот массив
    private Transform[] childs;
    private GameObject[] goS;
    private PeopleAI[] peopleAI;

    // каждые 30 кадров бежим
    private int timerCheckDist;

    void Start()
    {
        peopleAI = gameObject.GetComponentsInChildren<PeopleAI>();

        childs = new Transform[peopleAI.Length];
        goS = new GameObject[peopleAI.Length];

        for ( int i = 0; i < peopleAI.Length; i++) 
        {
            childs[i] = peopleAI[i].transform;
            goS[i] = peopleAI[i].gameObject;
        }
    }

    void Update()
    {
        // Counts frames, not seconds, so the check runs every 31 frames and its rate depends on
        // frame rate.
        timerCheckDist++;
        // если время пришло
        if (timerCheckDist > 30) 
        {
            timerCheckDist = 0;
            // ищем позицию игрока
            Vector3 playerPosition = player.position;
            // отдельный цикл для скриптов
            for (int i = 0; i < childs.Length; i++)
            {
                // лазим по всем объектам перс и проверяем дистанцию до игрока
                float distance = Vector2Opti.Distance(playerPosition, childs[i].position);

                // больше радиуса заданного- отключаем скрипты

                if (distance > 60) 
                {
                    // A body hidden after its fall keeps on, so only its respawn shows it again.
                    if (peopleAI[i].on && goS[i].activeSelf)
                    {
                        peopleAI[i].on = false;
                        goS[i].SetActive(false);
                    }
                }
                // в пределах включаем
                else 
                {
                	// Destroyed people are never reactivated here.
                	if (!peopleAI[i].on && !peopleAI[i].isdestr)
                    {	
                    	peopleAI[i].on = true;
                    	goS[i].SetActive(true);
						}
                }
            }
        }

        // отдельным циклом апдейтим параметры. вынесли через кучу за временной диапазон.
		for ( int i = 0; i < peopleAI.Length; i++) {
			if(peopleAI[i].on && !peopleAI[i].isdestr)peopleAI[i].UpdateC();
			}        	
    }

}
