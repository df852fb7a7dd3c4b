/*
 * Fires a projectile from the muzzle with an instant velocity change along this object's up axis
 * times power. Each shot spends one ammo, plays a sound and counts a task item. A block flag stops
 * further shots until a one-second recharge coroutine clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    public GameObject projectile;
    public GameObject gunMuzzle;
    bool block;
    public string soundOnShot;
    public float power = 10f;

    void OnEnable()
    {
        // Disabling the object stops the recharge coroutine, which would leave block stuck at
        // true, so re-enabling clears it here.
        block = false;
    }

    public void Shot()
    {
        if (!block)
        {
            var streak = Instantiate(projectile, gunMuzzle.transform.position, gunMuzzle.transform.rotation) as GameObject;
            streak.GetComponent<Rigidbody>().AddForce(
                transform.up * power,
                ForceMode.VelocityChange
            );
            Control.AddAmmo(-1);
            AudioM.PlaySound(soundOnShot);
            block = true;
            // StartCoroutine cannot run on an inactive object, so in that case the weapon stays
            // blocked until OnEnable.
            if (gameObject.activeInHierarchy) StartCoroutine(RechargeWeapon());
            MainConroller.Instance.taskController.IncrementItem(ItemType.BazookaFire);
        }
    }

    IEnumerator RechargeWeapon()
    {
        yield return new WaitForSeconds(1f);
        block = false;
    }
}
