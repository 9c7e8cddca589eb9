/*
 * A bullet that enters the near-miss zone sets the shared flag and marks itself inNearMissZone.
 * When it leaves, score is added according to how close it passed. A bullet the player tapped
 * inside the zone also adds heat and is removed. Any other bullet that leaves becomes reversed.
 */
using UnityEngine;

public class NearMissManager : MonoBehaviour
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
        collision.GetComponent<Bullet>().bulletState = BulletStates.inNearMissZone;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
       
        if (!collision.CompareTag("Bullet"))
            return;

        float distance = Vector2.Distance(transform.position, collision.transform.position);

        // A closer exit gives more points. At distance 0 the ratio is 1, which gives 10 points. At
        // distance 1 it is 0.5, and Lerp gives 5.5, which rounds to 6. At maxNearMissDistance or
        // beyond it gives 1.
        float ratio = Mathf.Clamp01(1f - (distance / maxNearMissDistance));

        int points = Mathf.RoundToInt(Mathf.Lerp(1f, 10f, ratio));

        //SCORE + HEAT (VERY IMPORTANT ORDER)
        ScoreManager.Instance.AddNearMiss(points); // score never resets

        if (collision.GetComponent<Bullet>().bulletState == BulletStates.markForDeletion)
        {
            ScoreManager.Instance.AddHeat(points); // heat resets if missed
            collision.GetComponent<Bullet>().bulletState = BulletStates.inactive;
            playerInput.bullets.Remove(collision.gameObject);
            Destroy(collision.gameObject);
        }
        else
        {
            collision.GetComponent<Bullet>().bulletState = BulletStates.reversed;
        }

        bulletInZone = false;
    }
}
