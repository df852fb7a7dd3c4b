/*
 * Drives an explosive projectile. Its first trigger contact with anything not tagged Player arms
 * it, widens its capsule trigger, spawns an explosion and schedules its removal after one second.
 * While armed, OnTriggerStay pushes and scores loose objects and people and damages bots, with
 * popups above the player.
 */
using UnityEngine;

public class ProjectileLogic : MonoBehaviour
{
    private ItemInfo hittedItem;
    public GameObject explosionPrefab;
    private Rigidbody rb;
    /// <summary>
    /// Set once by the first non-player contact; until then overlaps do nothing.
    /// </summary>
    private bool block;

    public float pushPower = 2.0F;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Runs every physics step while armed and overlapping, so pushes repeat during the second
    /// before removal; people and bots are hit only while they have health left.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (block)
        {
            if (other.transform.tag == "IsDynamic")
            {
                if (other.GetComponent<Rigidbody>() == null)
                {
                    other.gameObject.AddComponent<Rigidbody>(); // Add the rigidbody.
                }
                Vector3 dir = (other.transform.position - transform.position).normalized;
                other.GetComponent<Rigidbody>().velocity = dir * pushPower;
                hittedItem = other.gameObject.GetComponent<ItemInfo>();
                AddScores(hittedItem);
            }
            if (other.transform.tag == "Men")
            {
                PeopleAI peAI = other.transform.GetComponent<PeopleAI>();
                bool killed = false;

                // People with health left are pushed and give the flat 120-point hit reward.
                if (peAI && peAI.health > 0)
                {
                    peAI.Push(3);
                    killed = peAI.health <= 0;
                   
                    HitMessage(peAI.health);
                    AudioM.PlaySound(peAI.soundOnHit);
                }
                PeopleAISimple peA = other.transform.GetComponent<PeopleAISimple>();

                if (peA && peA.health > 0)
                {
                    peA.Push(3);
                    killed = peA.health <= 0;
                   
                    HitMessage(peA.health);
                    AudioM.PlaySound(peA.SoundOnHit);
                }

                // AddScores checks ItemInfo.block, so a person's item points count only once.
                hittedItem = other.gameObject.GetComponent<ItemInfo>();
                AddScores(hittedItem);
                if (killed)
                    MainConroller.Instance.taskController.IncrementItem(ItemType.BazookaKill);
            }
            if (other.transform.tag == "Bot")
            {
                ManAI ai = other.GetComponent<ManAI>();
                if (ai.healthCurrent > 0)
                {
                    ai.healthCurrent -= 100;
                    HitBotMessage(ai, 100);
                }
            }
        }
    }

    /// <summary>
    /// Shows the defeat popup and adds the bot's kill score when its health is at or below zero and
    /// it is still on; otherwise shows the damage dealt. A bot that is off gets no popup.
    /// </summary>
    private void HitBotMessage(ManAI bot, int damage)
    {
        if (bot.healthCurrent <= 0 && bot.isOn)
        {
            MainConroller.Instance.PopupMessage(("" + bot.itemType.ToString() + "击败"), MainConroller.Instance.player.transform, Vector3.up * 2f, Color.red);
            Control.AddScore(bot.scoresForKilling);
            MainConroller.Instance.PopupMessage("+" + bot.scoresForKilling.ToString(), MainConroller.Instance.player.transform, Vector3.up * 3f, Color.yellow);
        }
        else
        {
            if (bot.isOn)
            {
                MainConroller.Instance.PopupMessage("-" + damage.ToString(), MainConroller.Instance.player.transform, Vector3.up * 2f, Color.red);
            }
        }
    }

    /// <summary>
    /// Every hit adds 120 points whoever is hit; the defeat popup appears only when the health
    /// passed in is zero or less.
    /// </summary>
    private void HitMessage(int charHealth)
    {
        Control.AddScore(120);
        MainConroller.Instance.PopupMessage("+" + 120.ToString(), MainConroller.Instance.player.transform, Vector3.up * 3f, Color.yellow);
        if (charHealth <= 0)
        {
            MainConroller.Instance.PopupMessage("击败人类", MainConroller.Instance.player.transform, Vector3.up * 2f, Color.red);
        }
    }

    private void AddScores(ItemInfo hittedItem)
    {
        // Setting block marks the item as scored, so later calls for the same item do nothing.
        if (hittedItem != null && !hittedItem.block)
        {
            Control.AddScore(hittedItem.scores);
            hittedItem.block = true;
            if (hittedItem.soundOnHit != null && hittedItem.soundOnHit != string.Empty)
            {
                AudioM.PlaySound(hittedItem.soundOnHit);
            }
            // Random spread: x in -1..1, y fixed at 2, z in 0..1; Random.value 0.25 gives x =
            // -0.5.
            Vector3 scoreMessageDirection = new Vector3(Random.value * 2 - 1, 2f, Random.value);
            MainConroller.Instance.PopupMessage("+" + hittedItem.scores.ToString(), MainConroller.Instance.player.transform, scoreMessageDirection, Color.yellow);
            MainConroller.Instance.taskController.IncrementItem(hittedItem.itemType);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            if (!block)
            {
                block = true;
                // A radius of 40 brings everything nearby into the trigger, so OnTriggerStay acts
                // on it as blast damage.
                GetComponent<CapsuleCollider>().radius = 40f;
                Instantiate(explosionPrefab, transform.position, transform.rotation);
                Invoke("DestroyProjectile", 1f);
            }
        }
    }

    private void DestroyProjectile()
    {
        Destroy(gameObject);
    }
}
