/*
 * When an object tagged Projectile hits this target, it spawns explosionPrefab at the target's
 * pose if one is assigned, then destroys both objects; other collisions are ignored.
 */
using UnityEngine;

public class TargetBehavior : MonoBehaviour
{
    public GameObject explosionPrefab;

    void OnCollisionEnter(Collision newCollision) 
    {
        if (newCollision.gameObject.tag == "Projectile") 
        {
            if (explosionPrefab)
                Instantiate(explosionPrefab, transform.position, transform.rotation);
            Destroy(newCollision.gameObject);
            Destroy(gameObject);
        }
    }
}
