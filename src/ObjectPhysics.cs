/*
 * Drives the player's attacks on nearby people, bots, destroyable objects and cars. Trigger
 * callbacks keep two target lists, npcCollderList and carCollderList. The attack methods read the
 * first entry, or every entry in HitDown, then apply damage, scoring and effects, and restart
 * Uplist so the lists are rebuilt. HitEnemyZah and EatEnemy reparent a target under Heand or
 * mouth. While zahvat is true, HitEnemy, HitDown, HitEnemyZah and EatEnemy call Brosok instead,
 * which releases and throws the held object. Above attack level 10, hits can put the player into a
 * short ragdoll through SetGoatRagdoll and ReturnControl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Start and SetGoatRagdoll fetch Char_TP, Rigidbody, SphereCollider, CharacterController and
/// AudioSource with GetComponent, so they are expected on this same object.
/// </summary>
public class ObjectPhysics : MonoBehaviour {
	public AudioClip deathA;
	public float pushPower = 2f;
	public GameObject ragdoll;
	public GameObject Heand;
	public GameObject mouth;
	/// <summary>
	/// Only HitMessage reads this, for its damage popup; the damage actually dealt is computed in
	/// each attack from the attack levels.
	/// </summary>
	public int damage = 2;
	Char_TP character;
	bool isDead;
	bool block;
	ItemInfo hittedItem;
	GameObject npcGO;
	Quaternion initialRotation;
	Transform playerTransform;
	/// <summary>
	/// Targets inside the trigger tagged Men, Bot, Destroyable or CrazyBot, kept without
	/// duplicates; most single-target attacks pick index 0.
	/// </summary>
	public List<GameObject> npcCollderList;
	/// <summary>
	/// Objects tagged Car inside the trigger; grabbing and eating move the collider's parent, not
	/// the collider object itself.
	/// </summary>
	public List<GameObject> carCollderList;

	public GameObject explosionPrefab;
	
	int tick;

	float timeBeforeAdStarts = 2f;
	/// <summary>
	/// Plays deathA only on every second call: tick goes to 1, then to 2, which plays the clip and
	/// resets tick to 0.
	/// </summary>
	void PlayA()
	{
		tick++;
		if (tick >= 2)
		{
			GetComponent<AudioSource>().PlayOneShot(deathA);
			tick = 0;
		}
	}
	
	void Start ()
	{
		// SetGoatOnFeet later uses this starting rotation to restore the player's pitch and roll
		// after a ragdoll.
		playerTransform = MainConroller.Instance.player.transform;
		initialRotation = MainConroller.Instance.player.transform.rotation;
		character = GetComponent<Char_TP>();
		block = false;
	}
	/// <summary>
	/// Sorts an entering object into a list by tag, skipping duplicates; objects with none of the
	/// five checked tags are ignored.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.transform.tag == "Car")
		{
			if (!carCollderList.Contains(other.gameObject))
			{
				carCollderList.Add(other.gameObject);
			}
		}
		if (other.transform.tag == "Men" || other.transform.tag == "Bot" || other.transform.tag == "Destroyable" || other.transform.tag == "CrazyBot")
		{
			if (!npcCollderList.Contains(other.gameObject))
			{
				npcCollderList.Add(other.gameObject);
			}
		}
	}
	/// <summary>
	/// Removing an object that is not in the list does nothing, so an exit for something Uplist
	/// already cleared is harmless.
	/// </summary>
	void OnTriggerExit(Collider other) {
		if (other.transform.tag == "Men" || other.transform.tag == "Bot" || other.transform.tag == "Destroyable" || other.transform.tag == "CrazyBot")
		{
			npcCollderList.Remove(other.gameObject);
		}
		if (other.transform.tag == "Car")
		{
			carCollderList.Remove(other.gameObject);
		}
	}

	/// <summary>
	/// Lets other code drop one object from npcCollderList; carCollderList is left unchanged.
	/// </summary>
	public void UdaliMi(GameObject mi)
	{
		npcCollderList.Remove(mi);
	}
	/// <summary>
	/// After half a second, leaves ragdoll mode and sets Time.timeScale back to 1.
	/// </summary>
	IEnumerator ReturnControl()
	{
		yield return new WaitForSeconds(0.5f);
		SetGoatRagdoll(false);
		Time.timeScale = 1f;
		
	}
	/// <summary>
	/// Awards an item's points at most once, because item.block is set after the first award and
	/// later hits skip it; null items are ignored. A 50-point item adds 50 to the score and 10 to
	/// CopController.aggroLvl, then shows a popup and reports the item type to the task controller.
	/// </summary>
	public void AddScores(ItemInfo hittedItem)
	{
		if (hittedItem != null) {
			if (!hittedItem.block) {
				Control.AddScore (hittedItem.scores);
				CopController.Instance.aggroLvl += hittedItem.scores / 5;
				hittedItem.block = true;
				if (hittedItem.soundOnHit != null && hittedItem.soundOnHit != string.Empty) {
					AudioM.PlaySound (hittedItem.soundOnHit);
				}
				MainConroller.Instance.PopupMessage ("+" + hittedItem.scores.ToString (), this.gameObject.transform, Vector3.up * 10f, Color.white);
				MainConroller.Instance.taskController.IncrementItem (hittedItem.itemType);
			}
		}
	}
	/// <summary>
	/// HitDown collects destroyed Destroyable targets here and removes them after its loop, since
	/// changing a List while a foreach walks it throws.
	/// </summary>
	public List<GameObject> toDel;

	void OnTriggerStay(Collider other)
	{
		// Stay only adds targets during the one-step window opened by Uplist; Enter and Exit
		// handle the lists the rest of the time.
		if (updateLists)
		{
		if (other.transform.tag == "Men" || other.transform.tag == "Bot" || other.transform.tag == "Destroyable" || other.transform.tag == "CrazyBot")
		{
			if (!npcCollderList.Contains(other.gameObject))
			{
				npcCollderList.Add(other.gameObject);
			}
		}

		if (other.transform.tag == "Car")
		{
			if (!carCollderList.Contains(other.gameObject))
			{
				carCollderList.Add(other.gameObject);
			}
		}
		}
	}
	/// <summary>
	/// True while an object is held under Heand.
	/// </summary>
	public bool zahvat = false;
	bool updateLists = false;

	/// <summary>
	/// Clears both target lists, then lets OnTriggerStay rebuild them in the next physics step. This
	/// drops objects that were destroyed, thrown or eaten without an exit event firing.
	/// </summary>
	IEnumerator Uplist()
	{
		npcCollderList.Clear();
		carCollderList.Clear();
		updateLists = true;
		yield return new WaitForFixedUpdate();
		updateLists = false;
	}
	/// <summary>
	/// Single-target attack gated by CanHit(0), with damage 20 + 3 × attak1lvl, so level 5 deals
	/// 35. The car list is used only when npcCollderList is empty. Whenever the attack goes ahead,
	/// it ends by restarting Uplist.
	/// </summary>
	public void HitEnemy()
	{
		if (!zahvat) {
			if (character.CanHit (0)) {
			AudioM.PlaySound (Control.control.soundOnAttack);
			if (npcCollderList.Count > 0) {
				
				// Only the first entry is hit, so the target is the object that was added to the
				// list earliest.
				npcGO = npcCollderList [0];
				if (npcGO != null) {
					if (npcGO.transform.tag == "CrazyBot") {
						CrazyBot crBot = npcGO.transform.GetComponent<CrazyBot> ();
						MainConroller.Instance.taskController.KikItem (crBot.itemType);
						if (crBot && crBot.health > 0) {
							crBot.GetDamageFromPlayer(20 + PlayerData.attak1lvl * 3);
							HitMessage (20 + PlayerData.attak1lvl * 3);
						}
					}
					if (npcGO != null) {
						if (npcGO.transform.tag == "Men") {
							PeopleAI ai = npcGO.transform.GetComponent<PeopleAI> ();
							if (ai) {
								if (ai.health > 0) {
								ai.Push (20 + PlayerData.attak1lvl * 3);
								// HitMessage uses this health value only to choose between the
								// defeat popup and the damage popup.
								HitMessage (ai.health);
									AudioM.PlaySound (ai.soundOnHit);
								}
							}
							// Knock-back for strong hits: ragdoll on, then a force of 400 away
							// from the target, tilted down by a quarter unit; ReturnControl gives
							// control back after 0.5 s.
							if (PlayerData.attak1lvl > 10) {

								SetGoatRagdoll (true);
								GetComponent<Rigidbody> ().AddForce (((base.transform.position - npcGO.transform.position).normalized + Vector3.down / 4f) * 400f);
								StartCoroutine (ReturnControl ());
							}
							hittedItem = npcGO.GetComponent<ItemInfo> ();
							if (ai)
								MainConroller.Instance.taskController.KikItem (ai.manItemType);
							AddScores (hittedItem);


						}
						if (npcGO.transform.tag == "Bot") {
							ManAI bot = npcGO.GetComponent<ManAI> ();
							// Health is lowered directly here, and HitBotMessage then reads the
							// new value to decide between a kill reward and a damage popup.
							bot.healthCurrent -= 20 + PlayerData.attak1lvl * 3;
							HitBotMessage (bot, 20 + PlayerData.attak1lvl * 3);
							MainConroller.Instance.taskController.KikItem (npcGO.GetComponent<ItemInfo> ().itemType);
							if (PlayerData.attak1lvl > 10) {
								
								SetGoatRagdoll (true);
								GetComponent<Rigidbody> ().AddForce (((base.transform.position - npcGO.transform.position).normalized + Vector3.down / 4f) * 400f);
								StartCoroutine (ReturnControl ());
							}
						}
						if (npcGO.transform.tag == "Destroyable") {
							DestroyableBuild dest = npcGO.GetComponent<DestroyableBuild> ();
							dest.Dest ();
							hittedItem = npcGO.gameObject.GetComponent<ItemInfo> ();
							AddScores (hittedItem);
							// The destroyed object leaves the list at once, so it can't be picked
							// again before Uplist rebuilds the list.
							npcCollderList.Remove (npcGO);
							npcGO = null;
							if (PlayerData.attak1lvl > 10) {
								
								SetGoatRagdoll (true);
								GetComponent<Rigidbody> ().AddForce (((base.transform.position - dest.transform.position).normalized + Vector3.down / 4f) * 400f);
								StartCoroutine (ReturnControl ());
							}
							AudioM.PlaySound ("shot");
						}
					}
				}
			} else if (carCollderList.Count > 0) {
				// CarAI may sit on a parent of the collider, so it is looked up with
				// GetComponentInParent, while ItemInfo is read from the collider object itself.
				GameObject nearObj = carCollderList [0];
				if(nearObj.GetComponentInParent<CarAI>() != null)
				{
					nearObj.GetComponentInParent<CarAI> ().explosionPrefab = explosionPrefab;
					nearObj.GetComponentInParent<CarAI> ().DestrCar ();
					ItemInfo carItem = nearObj.GetComponent<ItemInfo>();
					if (carItem != null)
						MainConroller.Instance.taskController.KikItem (carItem.itemType);
					AddScores (nearObj.GetComponent<ItemInfo>());
					AudioM.PlaySound ("shot");
				}
			}

				StartCoroutine (Uplist ());
			}
		} else {
			Brosok ();
		}
	}
	/// <summary>
	/// Area attack on every entry of both lists, with damage 30 + 5 × attak1lvl, so level 4 deals
	/// 50. Above level 10, each hit person or bot is pushed outward with force 10 × level, lifted
	/// by a quarter unit, and an explosion spawns two units below the player. Both lists are
	/// emptied afterwards and rebuilt by Uplist.
	/// </summary>
	public void HitDown()
	{
		if (!zahvat) {
			// Cleared first, so entries from an earlier call can't be removed again.
			toDel.Clear ();
			if (character.CanHit (0)) {
			AudioM.PlaySound ("goat");
				foreach (GameObject GO in npcCollderList) {
					npcGO = GO;
					if (npcGO.transform.tag == "Men") {
						PeopleAI ai = npcGO.transform.GetComponent<PeopleAI> ();
						if (ai) {
							if (ai.health > 0) {
								ai.Push (30 + PlayerData.attak1lvl * 5);
								HitMessage (ai.health);
								AudioM.PlaySound (ai.soundOnHit);
							}
						}
						if (PlayerData.attak1lvl > 10) {
							SetGoatRagdoll (true);
							npcGO.GetComponent<Rigidbody> ().AddForce (((npcGO.transform.position - base.transform.position).normalized + Vector3.up / 4f) * 10f * PlayerData.attak1lvl);
							StartCoroutine (ReturnControl ());
							Instantiate (explosionPrefab, transform.position + Vector3.down * 2f, transform.rotation);
						}
						hittedItem = npcGO.GetComponent<ItemInfo> ();
						AddScores (hittedItem);
						
					}
					if (npcGO.transform.tag == "Bot") {
						ManAI bot = npcGO.GetComponent<ManAI> ();
						bot.healthCurrent -=  30 + PlayerData.attak1lvl * 5;
						HitBotMessage (bot, 30 + PlayerData.attak1lvl * 5);
						if (PlayerData.attak1lvl > 10) {
							SetGoatRagdoll (true);
							npcGO.GetComponent<Rigidbody> ().AddForce (((npcGO.transform.position - base.transform.position).normalized + Vector3.up / 4f) * 10f * PlayerData.attak1lvl);
							StartCoroutine (ReturnControl ());
							Instantiate (explosionPrefab, transform.position + Vector3.down * 2f, transform.rotation);
						}
					}
					if (npcGO.transform.tag == "Destroyable") {
						DestroyableBuild dest = npcGO.GetComponent<DestroyableBuild> ();
						dest.Dest ();
						hittedItem = npcGO.gameObject.GetComponent<ItemInfo> ();
						AddScores (hittedItem);
						toDel.Add (npcGO);
						npcGO = null;
						if (PlayerData.attak1lvl > 10) {
							SetGoatRagdoll (true);
							StartCoroutine (ReturnControl ());
							Instantiate (explosionPrefab, transform.position + Vector3.down * 2f, transform.rotation);
						}
						AudioM.PlaySound ("shot");
					}
				}
				// The CopCarAi and CarAI checks are separate, so an object matching both gets both
				// treatments; the ItemInfo block flag stops it scoring twice.
				foreach (GameObject nearObj in carCollderList) {
					
					AudioM.PlaySound ("shot");
					if(nearObj.GetComponent<CopCarAi>() != null)
					{
						nearObj.GetComponent<CopCarAi>().explosionPrefab = explosionPrefab;
						nearObj.GetComponent<CopCarAi>().Kinuli();
						nearObj.GetComponent<Rigidbody>().isKinematic = false;
						nearObj.GetComponent<Rigidbody>().AddForce((nearObj.transform.position - base.transform.position).normalized * 500f);
						AddScores (nearObj.GetComponent<ItemInfo>());
					}
					if(nearObj.GetComponentInParent<CarAI>() != null)
					{
						nearObj.GetComponentInParent<CarAI> ().explosionPrefab = explosionPrefab;
						nearObj.GetComponentInParent<CarAI> ().DestrCar ();
						AddScores (nearObj.GetComponent<ItemInfo>());
					}
				}
			carCollderList.Clear ();
				foreach (GameObject h in toDel)
				{
					npcCollderList.Remove (h);
				}
				npcCollderList.Clear ();
				StartCoroutine (Uplist ());
				
				
			}
		} else {
			Brosok ();
		}
	}


	/// <summary>
	/// Grab gated by CanHit(2), with cars taken first. A car within 14 units has its parent moved
	/// to Heand. Otherwise the VernutNeDom target is grabbed if it is within 4 units. A Destroyable
	/// returned as the fallback matches neither tag check, so nothing is grabbed. On success,
	/// zahvat is set and toBrosok holds the collider object.
	/// </summary>
	public void HitEnemyZah()
	{
		if (!zahvat) {
			if (character.CanHit (2)) {
			AudioM.PlaySound (Control.control.soundOnAttack);
				if (carCollderList.Count > 0) {
					npcGO = carCollderList [0];
					if (npcGO != null) {
						if (npcGO.transform.tag == "Car") {
							if (DoesDistanceToPlayerMatch (14f)) {
							zahvat = true;
							toBrosok = npcGO;
							// The car's parent is the part that moves, so its restore point is one
							// level higher, the grandparent.
							parentGO = npcGO.transform.parent.parent;
							npcGO.transform.parent.position = Heand.transform.position;
							npcGO.transform.parent.SetParent (Heand.transform);
							if(npcGO.GetComponentInParent<CarAI>() != null)
							{
								npcGO.GetComponentInParent<CarAI>().Shvashen();
							}
							if(npcGO.GetComponent<CopCarAi>() != null)
							{
								npcGO.GetComponent<CopCarAi>().Shvashen();
							}
						}
							

						}
					}
				} else if (npcCollderList.Count > 0) {
					npcGO = VernutNeDom ();
					if (npcGO != null) {

					if (npcGO.transform.tag == "Men") {
						if (DoesDistanceToPlayerMatch (4f)) {
							
					
						zahvat = true;
						toBrosok = npcGO;
							parentGO = npcGO.transform.parent;
							npcGO.transform.position = Heand.transform.position;
						npcGO.transform.SetParent (Heand.transform);
						
						npcGO.GetComponent<PeopleAI> ().Shvashen ();
					}
			}
					

					
					if (npcGO.transform.tag == "Bot") {
							if (DoesDistanceToPlayerMatch (4f)) {
							npcGO.GetComponent<ManAI> ().Shvashen ();

							zahvat = true;
						toBrosok = npcGO;
							parentGO = npcGO.transform.parent;
							npcGO.transform.position = Heand.transform.position;
						npcGO.transform.SetParent (Heand.transform);
					}
			}
				}
			}

			}
		} else {
			Brosok ();
		}
	}

	/// <summary>
	/// Returns the first entry not tagged Destroyable, or entry 0 when all are Destroyable. The
	/// list must not be empty, because index 0 of an empty list throws.
	/// </summary>
	GameObject VernutNeDom()
	{
		for (int i = 0; i < npcCollderList.Count; i++) {
			if (npcCollderList [i].transform.tag != "Destroyable") {
				return npcCollderList [i];			
			}
		}
		return npcCollderList [0];
	}

	/// <summary>
	/// toBrosok is the held object, and parentGO is the transform it returns under when released;
	/// EatBot shares parentGO too.
	/// </summary>
	GameObject toBrosok;
	Transform parentGO;
	/// <summary>
	/// Releases and throws the held object, gated by CanHit(0), so if CanHit refuses the object
	/// stays held. People and bots get force 5000 along forward dipped by 0.1 × up. Cars get 2000,
	/// and CarAI cars add 100 × attak3lvl forward, so level 3 adds 300. Then zahvat is cleared and
	/// toBrosok reset, so attacks behave normally again.
	/// </summary>
	void Brosok()
	{
		if (character.CanHit (0)) {
			if (toBrosok.GetComponent<ManAI> () != null) {
				toBrosok.GetComponent<ManAI> ().Kinuli ();
				toBrosok.GetComponent<ManAI> ().explosionPrefab = explosionPrefab;
				toBrosok.transform.SetParent (parentGO);
				ManAI bot = npcGO.GetComponent<ManAI> ();
				// Bot throw damage is 40 + 7 × attak3lvl, so level 2 deals 54.
				bot.healthCurrent -=  40 + PlayerData.attak3lvl * 7;
				HitBotMessage (bot, 40 + PlayerData.attak3lvl * 7);
				toBrosok.GetComponent<Rigidbody> ().isKinematic = false;
				toBrosok.GetComponent<Rigidbody> ().AddForce ((gameObject.transform.forward - gameObject.transform.up * 0.1f)*5000);
				npcCollderList.Remove (toBrosok);
			}
			if (toBrosok.GetComponent<PeopleAI> () != null) {
				toBrosok.transform.SetParent (parentGO);
				toBrosok.GetComponent<PeopleAI> ().Kinuli ();
				toBrosok.GetComponent<PeopleAI> ().explosionPrefab = explosionPrefab;
				toBrosok.GetComponent<Rigidbody> ().isKinematic = false;
				toBrosok.GetComponent<Rigidbody> ().AddForce ((gameObject.transform.forward - gameObject.transform.up * 0.1f)*5000);
				npcCollderList.Remove (toBrosok);
			}
			if (toBrosok.GetComponent<CopCarAi>() != null)
			{
				// Cars were held by their parent, so that parent is what returns to parentGO.
				toBrosok.transform.parent.SetParent (parentGO);
				toBrosok.GetComponent<CopCarAi>().explosionPrefab = explosionPrefab;
				toBrosok.GetComponent<CopCarAi>().Kinuli();
				toBrosok.GetComponent<Rigidbody> ().isKinematic = false;
				toBrosok.GetComponent<Rigidbody> ().AddForce ((gameObject.transform.forward - gameObject.transform.up * 0.1f)*2000);
				AddScores (toBrosok.GetComponent<ItemInfo>());
				carCollderList.Remove (toBrosok);
			}
			if (toBrosok.GetComponentInParent<CarAI> () != null) {
				toBrosok.transform.parent.SetParent (parentGO);
				toBrosok.GetComponentInParent<CarAI> ().explosionPrefab = explosionPrefab;
				toBrosok.GetComponentInParent<CarAI> ().Kinuli ();
				toBrosok.GetComponentInParent<Rigidbody> ().isKinematic = false;
				toBrosok.GetComponentInParent<Rigidbody> ().AddForce ((gameObject.transform.forward - gameObject.transform.up * 0.1f)*2000 + gameObject.transform.forward * 100 * PlayerData.attak3lvl);
				AddScores (toBrosok.GetComponent<ItemInfo>());
				carCollderList.Remove (toBrosok);
			}
			AudioM.PlaySound ("shot");
			zahvat = false;
			toBrosok = null;

		}
	}
	public GameObject murPrefab;
	/// <summary>
	/// Inactive Murl objects ready for reuse; spawnMurlok takes from the end and instantiates
	/// murPrefab only when the pool is empty.
	/// </summary>
	public List<GameObject> poolmurl;
	GameObject mur;


	/// <summary>
	/// Eat attack gated by CanHit(1), with no distance test. People-like targets come first and
	/// cars second, the reverse of HitEnemyZah. People, bots and cars are moved to mouth and
	/// finished by EatBot, while Destroyable targets are destroyed and scored at once.
	/// </summary>
	public void EatEnemy()
	{
		if (!zahvat) {
			if (character.CanHit (1)) {
			AudioM.PlaySound (Control.control.soundOnAttack);
				if (npcCollderList.Count > 0) {
					npcGO = npcCollderList [0];
					if (npcGO != null) {
					
				if (npcGO.transform.tag == "Men") {
					parentGO = npcGO.transform.parent;
						npcGO.transform.position = mouth.transform.position;
						npcGO.transform.SetParent (mouth.transform);

						npcGO.GetComponent<PeopleAI> ().Shvashen ();
						StartCoroutine (EatBot (npcGO));
					}
				if (npcGO.transform.tag == "Bot") {
						parentGO = npcGO.transform.parent;
						npcGO.transform.position = mouth.transform.position;
						npcGO.transform.SetParent (mouth.transform);
						npcGO.GetComponent<ManAI> ().Shvashen ();
						StartCoroutine (EatBot (npcGO));
					}
					if (npcGO.transform.tag == "Destroyable") {
						DestroyableBuild dest = npcGO.GetComponent<DestroyableBuild> ();
						dest.Dest ();
						hittedItem = npcGO.gameObject.GetComponent<ItemInfo> ();
						AddScores (hittedItem);
						npcCollderList.Remove (npcGO);
						npcGO = null;
						AudioM.PlaySound ("shot");
					}
				}
			} else if (carCollderList.Count > 0) {
				npcGO = carCollderList [0];
					if (npcGO != null) {
					if (npcGO.transform.tag == "Car") {
						parentGO = npcGO.transform.parent.parent;
						npcGO.transform.parent.position = mouth.transform.position;
						npcGO.transform.parent.SetParent (mouth.transform);
					if(npcGO.GetComponentInParent<CarAI>() != null)
					{
						npcGO.GetComponentInParent<CarAI>().Shvashen();
					}
					if(npcGO.GetComponent<CopCarAi>() != null)
					{
						npcGO.GetComponent<CopCarAi>().Shvashen();
					}
					StartCoroutine (EatBot (npcGO));
				}
			}
			}
			}
		} else {
			Brosok ();
		}
	}
	/// <summary>
	/// Sinks the object 0.1 units five times at 0.1 s intervals, about 0.5 units over 0.5 s, then
	/// returns it to parentGO and rewards by type. Bots lose 40 + 7 × attak2lvl health, and bots
	/// and people heal the player by 40 + 5 × attak2lvl, so level 2 means 54 damage and 50 HP. Cop
	/// cars give scoreForKill and other cars a flat 10. It ends by restarting Uplist.
	/// </summary>
	IEnumerator EatBot(GameObject GO)
	{
		for (int t = 0; t < 5; t++) {
			
			yield return new WaitForSeconds (0.1f);
			GO.transform.position += Vector3.down * 0.1f;
		}
		if (GO.GetComponent<ManAI> () != null) {
			GO.GetComponent<ManAI> ().explosionPrefab = explosionPrefab;
			GO.transform.SetParent (parentGO);
			ManAI bot = GO.GetComponent<ManAI> ();
			bot.healthCurrent -=  40 + PlayerData.attak2lvl * 7;
			HitBotMessage (bot, 40 + PlayerData.attak2lvl * 7);

			
			Control.AddHP (40 + PlayerData.attak2lvl * 5);
			GO.GetComponent<Rigidbody> ().isKinematic = false;
			MainConroller.Instance.PopupMessage ("+" + (40 + PlayerData.attak2lvl * 5).ToString ()+" 生命", gameObject.transform, Vector3.up * 4f, Color.red);
			AddScores (GO.GetComponent<ItemInfo> ());

			npcCollderList.Remove (GO);
			bot.Eats ();
		}
		if (GO.GetComponent<PeopleAI> () != null) {
			GO.transform.SetParent (parentGO);
			GO.GetComponent<PeopleAI> ().explosionPrefab = explosionPrefab;
			
			Control.AddHP (40 + PlayerData.attak2lvl * 5);
			MainConroller.Instance.PopupMessage ("+" + (40 + PlayerData.attak2lvl * 5).ToString ()+" 生命", gameObject.transform, Vector3.up * 4f, Color.red);
			HitMessageInt (GO.GetComponent<PeopleAI>().scoresForKill);
			GO.GetComponent<PeopleAI> ().Eats ();

			npcCollderList.Remove (GO);

		}
		if (GO.GetComponent<CopCarAi>() != null)
		{
			GO.transform.parent.SetParent (parentGO);
			GO.GetComponent<CopCarAi>().explosionPrefab = explosionPrefab;
			HitMessageInt (GO.GetComponent<CopCarAi>().scoreForKill);
			GO.GetComponent<CopCarAi>().Eats();
			carCollderList.Remove (GO);
		}
		if (GO.GetComponentInParent<CarAI> () != null) {
			GO.transform.parent.SetParent (parentGO);
			GO.GetComponentInParent<CarAI> ().explosionPrefab = explosionPrefab;
			GO.GetComponentInParent<CarAI> ().Eats ();
			HitMessageInt (10);
			carCollderList.Remove (GO);
		}
		StartCoroutine (Uplist ());
		AudioM.PlaySound ("shot");
		yield return null;
	}

	/// <summary>
	/// Call after lowering bot.healthCurrent. A bot at zero or below while isOn gives
	/// scoresForKilling and half of it as aggro, so 100 points add 50. Otherwise an isOn bot shows
	/// only the damage popup, and a bot with isOn false shows nothing.
	/// </summary>
	public void HitBotMessage(ManAI bot, int damage)
	{
		if (bot.healthCurrent <= 0 && bot.isOn) {
			MainConroller.Instance.PopupMessage ("击败", gameObject.transform, Vector3.up * 2f, Color.red);
			Control.AddScore (bot.scoresForKilling);
			CopController.Instance.aggroLvl += bot.scoresForKilling / 2;
			MainConroller.Instance.PopupMessage ("+" + bot.scoresForKilling.ToString (), gameObject.transform, Vector3.up * 3f, Color.yellow);
		} else {
			if (bot.isOn)
				MainConroller.Instance.PopupMessage ("-" + damage.ToString (), gameObject.transform, Vector3.up * 2f, Color.red);
		}
	}

	/// <summary>
	/// Uses a strict less-than against npcGO, which must be set first, so a target exactly at the
	/// distance is refused.
	/// </summary>
	bool DoesDistanceToPlayerMatch(float dist)
	{
		if (Vector3.Distance (npcGO.transform.position, base.gameObject.transform.position) < dist)
			return true;
		return false;
	}
	/// <summary>
	/// score / 2 is integer division, so a score of 15 adds 7 aggro.
	/// </summary>
	void HitMessageInt(int score)
	{
		Control.AddScore (score);
		CopController.Instance.aggroLvl += score / 2;
		MainConroller.Instance.PopupMessage ("+" + score.ToString (), gameObject.transform, Vector3.up * 3f, Color.yellow);
	}
	/// <summary>
	/// Always awards a flat 20 points and 10 aggro. charHealth only chooses the defeat popup, at
	/// zero or below, over the one showing the damage field.
	/// </summary>
	public void HitMessage(int charHealth)
	{
		Control.AddScore (20);
		CopController.Instance.aggroLvl += 10f;
		MainConroller.Instance.PopupMessage ("+" + 20.ToString (), gameObject.transform, Vector3.up * 3f, Color.yellow);
		if (charHealth <= 0) {
			MainConroller.Instance.PopupMessage ("击败", gameObject.transform, Vector3.up * 2f, Color.red);
		} else {
			MainConroller.Instance.PopupMessage ("-" + damage.ToString (), gameObject.transform, Vector3.up * 2f, Color.red);
		}
	}

	/// <summary>
	/// true hands the player to physics: gravity on, a non-kinematic Rigidbody, a solid
	/// SphereCollider, and Char_TP, CharacterController and AudioSource off. false reverses each
	/// setting and schedules SetGoatOnFeet.
	/// </summary>
	void SetGoatRagdoll(bool setRagdoll)
	{
		GetComponent<Rigidbody>().useGravity = setRagdoll;
		GetComponent<SphereCollider>().isTrigger = !setRagdoll;
		GetComponent<Rigidbody>().isKinematic = !setRagdoll;
		GetComponent<AudioSource>().enabled = !setRagdoll;
		GetComponent<Char_TP>().enabled = !setRagdoll;
		GetComponent<CharacterController>().enabled = !setRagdoll;
		
		if (!setRagdoll)
		{
			StartCoroutine(SetGoatOnFeet());
		}
	}

	/// <summary>
	/// Waits one frame after control returns, then keeps the current yaw but restores the starting
	/// pitch and roll, standing the player upright.
	/// </summary>
	IEnumerator SetGoatOnFeet()
	{
		yield return null;
		playerTransform.eulerAngles = new Vector3(initialRotation.eulerAngles.x, playerTransform.eulerAngles.y, initialRotation.eulerAngles.z);
	}

	/// <summary>
	/// Summons 4 + attak2lvl Murl objects that each live 2.5 s; does nothing while zahvat is set.
	/// </summary>
	public void MarshOfTheMurlocks ()
	{
		if (!zahvat) {
			if (character.CanHit (1)) {
				AudioM.PlaySound ("goat");
			StartCoroutine (spawnMurloks (4 + PlayerData.attak2lvl * 1, 2.5f));
			}
		}
	}

	/// <summary>
	/// Spawns three Murls ahead (left, centre, right) 0.1 s apart, then the rest in rows of up to
	/// five, each row further back, with random 0.1–0.5 s gaps. For kolVo 9, (9 − 3) / 5 = 1, so
	/// rows 0 and 1 run: row 0 spawns five and row 1 one, nine in all. (j − 2) spreads each row
	/// over five columns.
	/// </summary>
	IEnumerator spawnMurloks(int kolVo, float lifetime)
	{
		spawnMurlok (transform.forward * 2f * Random.Range(0.5f,2f) - transform.right * 2f * Random.Range(0.5f,2f), lifetime);
		yield return new WaitForSeconds (0.1f);
		spawnMurlok (transform.forward * 2f * Random.Range(0.5f,2f), lifetime);
		yield return new WaitForSeconds (0.1f);
		spawnMurlok (transform.forward * 2f * Random.Range(0.5f,2f) + transform.right * 2f * Random.Range(0.5f,2f), lifetime);
		int i = 3;

		for (int f = 0; f <= (kolVo - 3) / 5; f++) {
		
			for (int j = 0; j < 5 && i < kolVo; j++) {
				yield return new WaitForSeconds (Random.Range(0.1f,0.5f));
				spawnMurlok (transform.right * (j - 2) * 2f * Random.Range(0.5f,2f) + transform.forward * (-f) * 2f * Random.Range(0.5f,2f), lifetime);
				i++;
			}
		}
	}

	/// <summary>
	/// Places each Murl at the player's position plus offsetPos, with the player's rotation. Pooled
	/// ones get speed 2–8, while new ones get speed 0.5–4 and objPh set to this component.
	/// </summary>
	void spawnMurlok(Vector3 offsetPos, float lifetime)
	{
		if (poolmurl.Count > 0) {
			mur = poolmurl [poolmurl.Count - 1];
			mur.transform.rotation = gameObject.transform.rotation;
			mur.transform.position = gameObject.transform.position + offsetPos;
			mur.GetComponent<Murl> ().speed = Random.Range (2f, 8f);
			mur.GetComponent<Murl> ().StartRun (lifetime);
			mur.SetActive (true);
			poolmurl.Remove (mur);
		} else {
			mur = Instantiate (murPrefab);
			mur.transform.rotation = gameObject.transform.rotation;
			mur.transform.position = gameObject.transform.position + offsetPos;
			mur.GetComponent<Murl> ().objPh = this;
			mur.GetComponent<Murl> ().speed = Random.Range (0.5f, 4f);
			mur.GetComponent<Murl> ().StartRun (lifetime);
			mur.SetActive (true);

		}
	}
}
