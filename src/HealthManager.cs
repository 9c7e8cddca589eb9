/*
 * Counts bullet hits on the player and ends the run when hitpoints reach zero. The death step
 * stops the spawner, clears all bullets and plays the end-game effects and animations. A coroutine
 * then waits for the score animation to finish before it notifies the ad manager, saves the score
 * and shows the restart button. BulletSpawner.RestartGame later reactivates the player and refills
 * hitpoints.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HealthManager : MonoBehaviour
{
    public BulletSpawner spawner;
    public GameObject deathEffectPrefab;
    public GameObject player;

    public Animator scoreAnimation;
    public Animator heatButtonAnimator;
    public Animator exitButtonAnimator;

    public int MaxHealth = 5;
    public int hitpoints = 2;
    public GameObject restartButton;
    public InterstitialAdsManager interstitialAdsManager;
    public ScoreDataManager scoreDataManager;
    public SFXManager sfxManager;
    public AudioSource audioSource;
    private bool isDead = false;
    void Awake()
    {
        scoreAnimation.StopPlayback();
        // This overwrites the inspector value of hitpoints, so the first run starts at MaxHealth.
        hitpoints = MaxHealth;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.CompareTag("Bullet"))
        {
            
            Destroy(collision.gameObject);
            hitpoints -= 1;
            audioSource.Play();

            // Only the hit that reaches zero ends the run, even when two bullets hit in one step.
            if (hitpoints == 0)
            {
                Debug.Log("Player is dead!");
                sfxManager.PlaySFX(SFX.playerDeath);
                ScoreManager.Instance.heatBar.gameObject.SetActive(false);
                ScoreManager.Instance.heatButton.gameObject.SetActive(false);
                VFXManager.Instance.ScreenShake(.5f, 1f);
                
                spawner.gameEnded = true;
                spawner.StopAllCoroutines();

                Instantiate(deathEffectPrefab, player.transform.position, Quaternion.identity);

                VFXManager.Instance.SlowMo(.5f, 2.0f);
                //destroy all bullets
                GameObject.FindGameObjectsWithTag("Bullet").ToList().ForEach(b => Destroy(b));

                StartCoroutine(WaitForScoreAnimation());

               

                player.SetActive(false);
                scoreAnimation.Play("ScoreTextEndgame");
                heatButtonAnimator.Play("HeatButtonEndgame");
            }
            
        }
        
    }

    IEnumerator WaitForScoreAnimation()
    {
        scoreAnimation.Play("ScoreTextEndgame"); // just to be safe
        // One frame is skipped so that GetCurrentAnimatorStateInfo reports the clip that was just
        // played.
        yield return null; // wait 1 frame so animation layer initializes

        while (true)
        {
            AnimatorStateInfo info = scoreAnimation.GetCurrentAnimatorStateInfo(0);

            // Polls once per frame. It leaves only when layer 0 is in ScoreTextEndgame and
            // normalizedTime is at least 1, which means one full play has finished.
            if (info.IsName("ScoreTextEndgame") && info.normalizedTime >= 1f)
                break;

            yield return null;
        }
        
        interstitialAdsManager.OnRunEnded();
        // animation finished here
        yield return new WaitForSeconds(0.1f);
        // The score is read at this moment, after the animation, and merged into the saved top-ten
        // list.
        scoreDataManager.AddScore(ScoreManager.Instance.totalScore);
        exitButtonAnimator.Play("ExitButton");

        
        
        RestartButton();
    }

    public void RestartButton()
    {
        restartButton.SetActive(true);
    }
}
