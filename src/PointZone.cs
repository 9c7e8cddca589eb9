/*
 * An entering bullet becomes inPointZone. On exit it earns 1 to 10 normal points, more the nearer
 * it left to the zone's centre, and goes back to active.
 */
using UnityEngine;

public class PointZone : MonoBehaviour
{
    public static bool bulletInZone = false;
    [SerializeField] private PlayerInput playerInput;
    public BulletSpawner spawner;
    [SerializeField] private float maxNearMissDistance = 2f;
    [SerializeField] private float nearMissDificultyRatio;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Bullet")) return;
        bulletInZone = true;
        collision.GetComponent<Bullet>().bulletState = BulletStates.inPointZone;
    }

    void OnTriggerExit2D(Collider2D collision)
    {

        if (!collision.CompareTag("Bullet"))
            return;

        float distance = Vector2.Distance(transform.position, collision.transform.position);

        float ratio = Mathf.Clamp01(1f - (distance / maxNearMissDistance));

        int points = Mathf.RoundToInt(Mathf.Lerp(1f, 10f, ratio));

        ScoreManager.Instance.AddNormalPoint(points);
        // After this a press no longer reverses the bullet, because PlayerInput acts only on the
        // two zone states.
        collision.GetComponent<Bullet>().bulletState = BulletStates.active;

        bulletInZone = false;
    }
}
