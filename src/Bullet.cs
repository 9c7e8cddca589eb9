/*
 * Moves a bullet in a straight line toward the point given to Init and turns its sprite to face
 * that way, until its lifetime runs out or it is destroyed. Other components set bulletState as
 * the bullet crosses zones. Only a bullet in the reversed state destroys another bullet it
 * collides with. Every destruction spawns the effect prefab where the bullet was.
 */
using UnityEngine;

public enum BulletStates
{
    active, inPointZone, inNearMissZone, inactive, markForDeletion, reversed,

}


public class Bullet : MonoBehaviour
{
    public float speed = 10f;
    public float lifeTime = 10f;

    private Vector3 direction;
    private bool initialized = false;

    public BulletStates bulletState;

    public GameObject nearMissEffectPrefab;

    /// <summary>
    /// Init must be called first, because Update does nothing until then.
    /// </summary>
    public void Init(Vector3 targetPos)
    {
        direction = (targetPos - transform.position).normalized;
        initialized = true;
    }

    void Update()
    {
        if (!initialized) return;

        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            Destroy(gameObject);
            return;
        }

        transform.position += direction * speed * Time.deltaTime;

        // 🔥 rotate sprite to facing direction
        // Re-aimed every frame, so the sprite also turns around after Reverse flips the direction.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    public void Reverse()
    {
        direction = -direction;
        
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (!collision.collider.CompareTag("Bullet"))
        {
            return;
        }
        if (bulletState != BulletStates.reversed)
        {
            return;
        }
        Destroy(collision.gameObject);
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        Instantiate(nearMissEffectPrefab, gameObject.transform.position, Quaternion.identity);
    }
}
