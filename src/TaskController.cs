/*
 * Runs the current mission. It picks the Task for PlayerData.missionLevel, places a trigger zone
 * and guide arrow, sets the cop aggro level and starts a timer where the task asks. Awake
 * subscribes one ItemIncremented handler for the quest type. IncrementItem updates the counters
 * and raises that event, and the handler refreshes progressText and raises MissionCompleted when
 * its counter hits the goal. CompleteMission raises MissionCompleted itself, unlocks the next
 * level and shows the win screen.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SphereCollider))]
public class TaskController : MonoBehaviour
{
	public int progress;

	public Text progressText;

	public WinScreen win_screen;

	public GameObject lose_screen;

	public TextManager textManager;

	public Timer timer;

	public Transform arrow;

	public bool correct_zone;

	public Task[] tasks;

	public Task currentTask;

	public Action MissionCompleted;

	public Action<ItemType> ItemIncremented;

	public int infrostructur;

	public int animals;

	private Vector3 tmpVect3;

	private int ID;

	private int killmanes;

	private bool eat;

	private void Awake()
	{
		// SetMission must run first, since everything below reads currentTask.
		SetMission(PlayerData.missionLevel);
		if (currentTask.position != null)
		{
			StartCoroutine(CrUpdateArrow());
		}
		if (currentTask.copAggroLvL != 0)
		{
			// Levels 1 to 5 set aggroLvl one above the matching forStars value; level 2, for
			// example, gives forStars.y + 1.
			switch (currentTask.copAggroLvL)
			{
			case 0:
				break;
			case 1:
				CopController.Instance.aggroLvl = CopController.Instance.forStars.x + 1f;
				break;
			case 2:
				CopController.Instance.aggroLvl = CopController.Instance.forStars.y + 1f;
				break;
			case 3:
				CopController.Instance.aggroLvl = CopController.Instance.forStars.z + 1f;
				break;
			case 4:
				CopController.Instance.aggroLvl = CopController.Instance.forStars.w + 1f;
				break;
			case 5:
				CopController.Instance.aggroLvl = CopController.Instance.forStars5 + 1f;
				break;
			}
		}
		// Where a counter rises by one per item, completion fires when it reaches the quantity, so
		// items counted past it (one kill reported twice, a strike that breaks two) do not fire it again.
		if (currentTask.questType == QuestType.Destroy)
		{
			ItemIncremented += delegate
			{
				progressText.text = infrostructur.ToString();
				if (infrostructur == currentTask.quantityActionRequired && MissionCompleted != null)
				{
					MissionCompleted();
				}
			};
		}
		if (currentTask.questType == QuestType.coinsForDestroy)
		{
			ItemIncremented += delegate
			{
				// The text shows five times the item count, and the goal divides the quantity by 5
				// with integer division: a quantity of 52 needs 10 items, shown as 50.
				progressText.text = (infrostructur * 5).ToString();
				if (infrostructur == currentTask.quantityActionRequired / 5 && MissionCompleted != null)
				{
					MissionCompleted();
				}
			};
		}
		if (currentTask.questType == QuestType.killAnimals)
		{
			ItemIncremented += delegate
			{
				progressText.text = animals.ToString();
				if (animals == currentTask.quantityActionRequired && MissionCompleted != null)
				{
					MissionCompleted();
				}
			};
		}
		if (currentTask.questType == QuestType.kill)
		{
			if (currentTask.time > 0)
			{
				// In a kill quest the timer loses on time out, while in surviveTime below it wins.
				timer.StartTimer(currentTask.time, false);
			}
			ItemIncremented += delegate
			{
				progressText.text = progress.ToString();
				if (progress == currentTask.quantityActionRequired && MissionCompleted != null)
				{
					MissionCompleted();
				}
			};
		}
		if (currentTask.questType == QuestType.surviveTime)
		{
			timer.StartTimer(currentTask.time, true);
		}
		if (currentTask.questType == QuestType.kik)
		{
			ItemIncremented += delegate
			{
				progressText.text = progress.ToString();
				if (progress >= currentTask.quantityActionRequired && MissionCompleted != null)
				{
					MissionCompleted();
				}
			};
		}
		if (currentTask.questType == QuestType.eatAndkill)
		{
			ItemIncremented += delegate
			{
				progressText.text = progress.ToString();
				if (progress >= currentTask.quantityActionRequired && MissionCompleted != null)
				{
					MissionCompleted();
				}
			};
		}
		if (currentTask.questType == QuestType.killMans)
		{
			ItemIncremented += delegate
			{
				progressText.text = killmanes.ToString();
				if (killmanes == currentTask.quantityActionRequired && MissionCompleted != null)
				{
					MissionCompleted();
				}
			};
		}
	}

	private IEnumerator CrUpdateArrow()
	{
		// The arrow points at this object, which SetMission moved onto the task position.
		Transform arrowTarget = transform;
		// With radius 0 the loop never runs; otherwise after each LookAt the arrow's pitch is
		// forced to 60 degrees.
		while (currentTask.radius != 0f)
		{
			arrow.LookAt(arrowTarget);
			tmpVect3 = arrow.eulerAngles;
			tmpVect3.x = 60f;
			arrow.eulerAngles = tmpVect3;
			yield return null;
		}
	}

	public void SetMission(int id)
	{
		currentTask = tasks[id];
		ID = id;
		// Radius 0 means no zone: the player always counts as in the correct zone and the arrow is
		// hidden.
		if (currentTask.radius == 0f)
		{
			base.GetComponent<SphereCollider>().enabled = false;
			correct_zone = true;
			arrow.gameObject.SetActive(false);
		}
		else
		{
			base.GetComponent<SphereCollider>().enabled = true;
			arrow.gameObject.SetActive(true);
			if (currentTask.position != null)
			{
				base.transform.position = currentTask.position.position;
			}
			base.GetComponent<SphereCollider>().radius = currentTask.radius;
			correct_zone = false;
		}
		// Turns literal backslash-n pairs typed in the description into real line breaks.
		textManager.ShowText(currentTask.description.Replace("\\n", "\n"));
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			correct_zone = true;
			arrow.gameObject.SetActive(false);
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.tag == "Player")
		{
			correct_zone = false;
			arrow.gameObject.SetActive(true);
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(255f, 0f, 0f, 128f);
		Gizmos.DrawSphere(base.transform.position, currentTask.radius);
	}

	public void CompleteMission()
	{
		MissionCompleted();
		// highestLevel advances only when the mission just won is the highest unlocked one and
		// below 30, so replaying an earlier mission unlocks nothing.
		if (PlayerData.missionLevel == PlayerData.highestLevel && PlayerData.missionLevel < 30)
		{
			PlayerData.highestLevel++;
			PlayerData.instance.SaveData();
		}
		AudioM.PlaySound("event");
		win_screen.Show(currentTask.reward);
	}

	public void KikItem(ItemType itemkik)
	{
		// KikItem raises no ItemIncremented, so the kik handler's text and completion check wait
		// for the next IncrementItem call.
		if (itemkik == currentTask.actionRequired && currentTask.questType == QuestType.kik)
		{
			progress++;
		}
		else if (currentTask.questType == QuestType.kik && currentTask.actionRequired == ItemType.Default)
		{
			switch (itemkik)
			{
			case ItemType.Old:
			case ItemType.Pozarn:
			case ItemType.Woman:
			case ItemType.Worker:
			case ItemType.Roker:
				break;
			default:
				return;
			}
			progress++;
		}
	}

	public void IncrementItem(ItemType item)
	{
		if (currentTask.actionRequired == item && currentTask.questType == QuestType.kill)
		{
			progress++;
		}
		// eatAndkill alternates: a Mushroom counts only when eat is false, and the required item
		// only when eat is true. Mushroom, item, Mushroom, item gives progress 4, while an item
		// before any Mushroom adds nothing.
		if (item == ItemType.Mushroom && currentTask.questType == QuestType.eatAndkill && !eat)
		{
			Debug.Log("Grib");
			eat = true;
			progress++;
		}
		if (currentTask.actionRequired == item && currentTask.questType == QuestType.eatAndkill && eat)
		{
			Debug.Log("chyvsk");
			eat = false;
			progress++;
		}
		// Category counters rise for every quest type; the Destroy, coinsForDestroy, killAnimals
		// and killMans handlers read them.
		switch (item)
		{
		case ItemType.Man:
		case ItemType.Woman:
		case ItemType.Hippy:
		case ItemType.Roker:
		case ItemType.Old:
		case ItemType.Worker:
		case ItemType.Pozarn:
		case ItemType.Bicers:
		case ItemType.Cloun:
		case ItemType.EatHumen:
			killmanes++;
			break;
		case ItemType.Dog:
		case ItemType.Cat:
		case ItemType.Horse:
			animals++;
			break;
		case ItemType.Fence:
		case ItemType.Bin:
		case ItemType.Svetofor:
		case ItemType.Lamp:
		case ItemType.Zontik:
		case ItemType.Hezlong:
		case ItemType.Nadgrob:
		case ItemType.Hudrant:
		case ItemType.Klumba:
			infrostructur++;
			break;
		}
		// The event is raised after all counters are updated, so handlers read the new values.
		if (ItemIncremented != null)
		{
			ItemIncremented(item);
		}
	}
}
