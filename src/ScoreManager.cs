using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the run's score and heat. Near-miss points count times a multiplier that each near-miss
/// tap raises and a tap that catches none resets, together with the heat. Difficulty rises with
/// the score.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;

    public TextMeshProUGUI scoreText;
    public Slider heatBar;
    public Button heatButton;

    public int totalScore = 0;
    public int heat = 0;
    public int maxHeat = 100;
    public int nearMissMultiplier = 1;
    // Score at which the difficulty reaches 1.
    public int maxDifficultyScore = 1000;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 0 at score 0, rising evenly to 1 at maxDifficultyScore and staying there.
    /// </summary>
    public float GetDifficultyModifier()
    {
        return Mathf.Clamp01((float)totalScore / maxDifficultyScore);
    }

    public void AddNormalPoint(int points)
    {
        totalScore += points;
        scoreText.text = totalScore.ToString("D8");
    }

    public void AddNearMiss(int points)
    {
        totalScore += points * nearMissMultiplier;
        scoreText.text = totalScore.ToString("D8");
    }

    public void AddHeat(int amount)
    {
        heat += amount;
        heatBar.value = (float)heat / maxHeat;
    }

    /// <summary>
    /// Called on every tap. A tap that caught a near-miss bullet raises the multiplier; any other
    /// tap resets it and the heat.
    /// </summary>
    public void NearMissMultiplierManager(bool nearMissInput)
    {
        if (nearMissInput)
        {
            nearMissMultiplier++;
            return;
        }
        nearMissMultiplier = 1;
        heat = 0;
        heatBar.value = 0;
    }
}
