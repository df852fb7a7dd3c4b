/*
 * Returns a displaced item to where it started, on a repeating timer. Start records the initial
 * pose and starts a coroutine that wakes every timeForRegeneration seconds. If the item has moved,
 * or is a building, and the player is farther than regenerateIfPlayerFarThen, RegenerateItem runs.
 * RegenerateItem removes any Rigidbody, restores the pose, reactivates the object and clears
 * ItemInfo.block, and for buildings it also re-enables the colliders and the renderer.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ItemInfo))]
public class ItemRegeneration : MonoBehaviour
{
    

    Vector3 initialPosition;
    Quaternion initialRotation;
    // 4 мин таймер для регенерации всех объектов
    public float timeForRegeneration = 240f;
    // регенерация только если игрок дальше 5 метров
    public float regenerateIfPlayerFarThen = 5f;
    public bool Itsbuild=false;

    void Start()
    {
        initialPosition = gameObject.transform.position;
        initialRotation = gameObject.transform.rotation;

        StartCoroutine(CheckIfItemBroken());

        //Если это дом- отметим его как дом
        //(седые отключают ригид и удаляют его из-за этого регением домов не работал)
        if (GetComponent<DestroyableBuild>() != null) {
            Itsbuild = true;
        }
    }

    IEnumerator CheckIfItemBroken()
    {
        while (true) {
            // With the default values the check runs every 240 seconds, so an item that was moved
            // is reset once the player is 6 m away.
            yield return new WaitForSeconds(timeForRegeneration);

            // Buildings pass this test even when they have not moved, so they are restored on
            // every tick once the player is far enough away.
            if (initialPosition != gameObject.transform.position || Itsbuild) {
                if (DistanceToPlayer() > regenerateIfPlayerFarThen) {
                    RegenerateItem();
                }
            }
        }
    }

    void RegenerateItem()
    {
        Rigidbody r = gameObject.GetComponent<Rigidbody>();
        if (r != null) {
            // Destroying the Rigidbody stops physics from carrying the item away from the restored
            // pose.
            Destroy(r);
        }
        gameObject.transform.position = initialPosition;
        gameObject.transform.rotation = initialRotation;
        gameObject.SetActive(true);
        gameObject.GetComponent<ItemInfo>().block = false;

        if (Itsbuild) {
            foreach (Collider c in gameObject.GetComponents<Collider>()) {
                c.enabled = true;
            }
            gameObject.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    float DistanceToPlayer()
    {
        return Vector3.Distance(gameObject.transform.position, MainConroller.Instance.player.transform.position);
    }
}
