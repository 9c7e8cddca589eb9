/*
 * Runs the enemy fire loop. After a two-second wait it picks one of four patterns at random and
 * runs it as a nested coroutine that fires bullets one at a time with delays. It then pauses
 * before the next pattern. Each frame it reads a difficulty value that raises bullet counts
 * through Scale and shortens every delay through FireRate. Spawned bullets go into a list that is
 * shared with the player input component.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BulletSpawner : MonoBehaviour
    
{
    public GameObject bulletPrefabBurst;
    public GameObject bulletPrefabSpiral;
    public GameObject bulletPrefabWave;
    public GameObject bulletPrefabChaosSpiral;
    public List<GameObject> Bullets = new List<GameObject>();
    public  ScoreDataManager scoreDataManager;
    public Transform target;
    public PlayerInput playerInput;

    [Header("Base Settings")]
    public float spawnOffset = 2f;
    public int edgeSidesCount = 4;
    public float screenDepthZ = 10f;

    [Header("Patterns")]
    public float spreadAngle = 20f;
    public int burstBulletCount = 6;
    public int spiralGunCount = 12;
    public float spiralRadius = 6f;
    public int waveBulletCount = 12;
    public ScoreManager scoreManager;
    /// <summary>
    /// Read every frame in Update. FireRate clamps it through Mathf.Lerp, while Scale uses it
    /// unclamped.
    /// </summary>
    private float difficulty;


    [Header("Delays")]
    public float burstDelay = 0.22f;
    public float spiralDelay = 0.12f;
    public float waveDelay = 0.15f;
    public float betweenPatternsDelay = 1.2f;

    public bool gameEnded = false;
    public Animator scoreAnimation;
    public Animator HeatButtomAnimation;
    public GameObject restartButton;
    public HealthManager healthManager;
    public Animator exitButonAnimator;
    public SFXManager sfxManager;


    void Start()
    {

        restartButton.SetActive(false);
        
        StartCoroutine(PatternLoop());

    }

    private void Update()
    {
        difficulty = scoreManager.GetDifficultyModifier();
    }

    /// <summary>
    /// Mathf.Lerp clamps difficulty to 0..1, so the delay factor falls from 1.0 to 0.35. At
    /// difficulty 0.5 it is 0.675, which turns the 0.22 s burst delay into about 0.15 s.
    /// </summary>
    float FireRate()
    {
        // 0 difficulty = slow spawn, 1 = fast spawn
        return Mathf.Lerp(1.0f, 0.35f, difficulty);
    }

    /// <summary>
    /// Adds a rounded share of extra to the base value. With difficulty 0.5, Scale(6, 6) gives 6 +
    /// 3 = 9.
    /// </summary>
    int Scale(int baseValue, int extra)
    {
        return baseValue + Mathf.RoundToInt(extra * difficulty);
    }

    /// <summary>
    /// Starts a new run. It clears ToDestroy objects, brings the player back, refills health,
    /// zeroes score and heat, hides the leaderboard and restarts the pattern loop.
    /// </summary>
    public void RestartGame()
    {
        restartButton.SetActive(false);
        exitButonAnimator.Play("idle");
        GameObject[] allObjects = FindObjectsByType<GameObject>(FindObjectsInactive.Exclude);
        foreach (GameObject obj in allObjects)
        {
            if (obj.CompareTag("ToDestroy"))
            {
                Destroy(obj);
            }
        }

        healthManager.player.SetActive(true);
        healthManager.hitpoints = healthManager.MaxHealth;
        ScoreManager.Instance.heatBar.gameObject.SetActive(true);
        ScoreManager.Instance.heatButton.gameObject.SetActive(true);
        ScoreManager.Instance.totalScore = 0;
        ScoreManager.Instance.scoreText.text = "00000000";
        ScoreManager.Instance.heat = 0;
        ScoreManager.Instance.heatBar.value = 0;

        gameEnded = false;
        scoreAnimation.Play("Idle"); 
        HeatButtomAnimation.Play("Idle");
        foreach (TextMeshProUGUI leaderboardScoreText in scoreDataManager.leaderboardScoreTexts)
        {
            leaderboardScoreText.enabled = false;
        }
        // The loop begins with its own two-second wait, so a restarted run gets the same grace
        // period as the first run.
        StartCoroutine(PatternLoop());
    }

    IEnumerator PatternLoop()
    {
        yield return new WaitForSeconds (2f);
        // The flag is checked only between patterns. A pattern that is already running ends only
        // when the health manager calls StopAllCoroutines.
        while (!gameEnded)
        {
            int pattern = Random.Range(0, 4);

            switch (pattern)
            {
                case 0: yield return Burst(); break;
                case 1: yield return Spiral(); break;
                case 2: yield return Wave(); break;
                case 3: yield return ChaosSpiral(); break;
            }

            yield return new WaitForSeconds(betweenPatternsDelay * FireRate());
        }
    }
    

    // ================= PATTERNS =================

    IEnumerator Burst()
    {
        // All bullets in a burst leave from one edge point. They aim at where the target was when
        // the burst began, and each is turned by a random angle within plus or minus spreadAngle.
        Vector3 pos = SpawnPos();
        Vector3 dir = (target.position - pos).normalized;
        int count = Scale(burstBulletCount, 6);

        for (int i = 0; i < count; i++)
        {
            float angle = Random.Range(-spreadAngle, spreadAngle);
            sfxManager.PlaySFX(SFX.shot);
            Spawn(pos, Quaternion.Euler(0, 0, angle) * dir, bulletPrefabBurst);
            yield return new WaitForSeconds(burstDelay * FireRate());
        }
    }

    IEnumerator Spiral()
    {
        int guns = Scale(spiralGunCount, 10);

        // Guns sit evenly on a circle of spiralRadius around the target, so 12 guns gives a 30
        // degree step. Each bullet flies inward toward the target.
        float step = 360f / guns;

        for (int i = 0; i < guns; i++)
        {
            float angle = i * step * Mathf.Deg2Rad;

            Vector3 pos = target.position +
                          new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * spiralRadius;

            Vector3 dir = (target.position - pos).normalized;
            sfxManager.PlaySFX(SFX.shot);
            Spawn(pos, dir, bulletPrefabSpiral);

            yield return new WaitForSeconds(spiralDelay * FireRate());
        }
    }

    IEnumerator ChaosSpiral()
    {
        int guns = Scale(spiralGunCount, 10);

        // Create list of angles
        List<float> angles = new List<float>();
        // Unlike Spiral, the positions on the circle are random angles rather than even steps, and
        // no shot sound is played.
        for (int i = 0; i < guns; i++)
            angles.Add(Random.Range(0f, 360f));

        // Shuffle angles (Fisher-Yates)
        for (int i = 0; i < angles.Count; i++)
        {
            int rand = Random.Range(i, angles.Count);
            float temp = angles[i];
            angles[i] = angles[rand];
            angles[rand] = temp;
        }

        // Spawn bullets one at a time
        for (int i = 0; i < guns; i++)
        {
            float angle = angles[i] * Mathf.Deg2Rad;
            Vector3 pos = target.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * spiralRadius;
            Vector3 dir = (target.position - pos).normalized;

            Spawn(pos, dir, bulletPrefabChaosSpiral);

            yield return new WaitForSeconds(spiralDelay * FireRate());
        }
    }

    IEnumerator Wave()
    {
        Vector3 pos = SpawnPos();
        Vector3 dir = (target.position - pos).normalized;

        int count = Scale(waveBulletCount, 8);

        for (int i = 0; i < count; i++)
        {
            // With difficulty 0 the angle is always 0, so the wave flies straight. At difficulty
            // 1, bullet 1 turns by sin(0.5) × 20, which is about 9.6 degrees.
            float angle = Mathf.Sin(i * 0.5f * difficulty) * spreadAngle;
            sfxManager.PlaySFX(SFX.shot);
            Spawn(pos, Quaternion.Euler(0, 0, angle) * dir, bulletPrefabWave);
            yield return new WaitForSeconds(waveDelay * FireRate());
        }
    }

    void Spawn(Vector3 pos, Vector3 dir, GameObject bulletPrefab)
    {
        GameObject bullet = Instantiate(bulletPrefab, pos, Quaternion.identity);
        Bullet b = bullet.GetComponent<Bullet>();
        // Init takes a target point, so pos + dir gives a point one unit along the wanted
        // direction.
        b.Init(pos + dir);

        Bullets.Add(bullet);
        // This hands over a reference to the same list, so removals made through PlayerInput and
        // NearMissManager also change Bullets.
        playerInput.bullets = Bullets;

    }

    Vector3 SpawnPos()
    {
        Camera cam = Camera.main;
        // Only sides 0 to 3 have a case. Any higher side from a larger edgeSidesCount leaves pos
        // at the world origin.
        int side = Random.Range(0, edgeSidesCount);

        Vector3 pos = Vector3.zero;

        switch (side)
        {
            case 0: // Left
                // Viewport x 0 is the left edge at a random height. spawnOffset then pushes the
                // point past the edge, so the bullet enters from off screen.
                pos = cam.ViewportToWorldPoint(new Vector3(0, Random.value, screenDepthZ));
                pos.x -= spawnOffset;
                break;

            case 1: // Right
                pos = cam.ViewportToWorldPoint(new Vector3(1, Random.value, screenDepthZ));
                pos.x += spawnOffset;
                break;

            case 2: // Top
                pos = cam.ViewportToWorldPoint(new Vector3(Random.value, 1, screenDepthZ));
                pos.y += spawnOffset;
                break;

            case 3: // Bottom
                pos = cam.ViewportToWorldPoint(new Vector3(Random.value, 0, screenDepthZ));
                pos.y -= spawnOffset;
                break;
        }

        pos.z = 0;
        return pos;
    }
}
