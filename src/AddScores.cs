/*
 * A pickup that, when an object tagged Player enters its trigger, grants its nonzero score, health
 * and rocket-ammo amounts through Control. For each bonus it gives, it shows a popup and counts a
 * task item. After a pickup it blocks itself, plays its sound and raises OnDeath for listeners. It
 * can also hide its object and, if regenerate is set, restore itself 240 seconds later.
 */
using UnityEngine;
using System;

public class AddScores : MonoBehaviour, IInterractible
{
	[SerializeField]
	private int score;
	[SerializeField]
	private int hp;
	[SerializeField]
	private int ammo;
	[SerializeField]
	private bool setInactiveAfterUse;
    [SerializeField]
    private bool regenerate;

    private bool block;

    public string soundOnHit;
    Action<IInterractible> ev;
    /// <summary>
    /// OnDeath is backed by ev, so subscribers are stored there and called once per pickup with
    /// this object as argument.
    /// </summary>
    public event Action<IInterractible> OnDeath
    {
        add
        {
            ev += value;
        }
        remove
        {
            ev -= value;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Both the tag and block must pass; with regenerate off nothing clears block, so the
        // pickup works only once.
        if(other.transform.tag == "Player" && !block)
        {
            if (score!= 0)
            {
                Control.AddScore(score);
                MainConroller.Instance.PopupMessage("+" + score.ToString(), transform, Vector3.up * 4, Color.white);
                MainConroller.Instance.taskController.IncrementItem(ItemType.Coin);
            }
            if(hp!=0)
            {
                Control.AddHP(hp);
                MainConroller.Instance.PopupMessage("+" + hp.ToString() + " 生命", transform, Vector3.up * 4, Color.red);
                MainConroller.Instance.taskController.IncrementItem(ItemType.HealthPack);
            }
            if(ammo!= 0)
            {
                Control.AddAmmo(ammo);
                MainConroller.Instance.PopupMessage("火箭筒 +" + ammo.ToString() + " 射击", transform, Vector3.up * 4, Color.blue);
                MainConroller.Instance.taskController.IncrementItem(ItemType.Bazooka);
            }

            // block stops repeat triggers until Regenerate clears it.
            block = true;
            AudioM.PlaySound(soundOnHit);
            if (ev != null) ev(this);

            if (setInactiveAfterUse)
            {
                gameObject.SetActive(false);
            }
            if (regenerate)
            {
                // Regenerate re-activates the object and clears block after 240 seconds.
                Invoke("Regenerate", 240f);
            }
        }
    }

    private void Regenerate()
    {
        gameObject.SetActive(true);
        block = false;
    }

    public GameObject ReturnGameObject()
    {
        return gameObject;
    }
}
