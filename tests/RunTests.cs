/*
 * These tests cover the run itself: the eight-digit score text, the near-miss multiplier and heat,
 * the difficulty curve, hitpoints, the end of a run with its delayed restart button, ad count and
 * save, and what a restart resets.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RunTests : SceneTest
{
    [Fact]
    public void ScoreShowsEightDigitsAndNearMissTapsRaiseTheMultiplierUntilAMissedTap()
    {
        ScoreManager score = scene.score;
        score.AddNearMiss(5);
        Assert.Equal("00000005", score.scoreText.text);
        // A successful near-miss tap raises the multiplier to 2, so the next near miss adds 10
        // while the normal point adds a plain 5, for 20.
        score.NearMissMultiplierManager(true);
        score.AddNearMiss(5);
        score.AddNormalPoint(5);
        Assert.Equal("00000020", score.scoreText.text);

        score.AddHeat(10);
        // The heat bar shows 10 heat as 0.1.
        Assert.Equal(0.1f, score.heatBar.value);
        // A missed tap drops the multiplier back, so the next near miss adds a plain 5, and it
        // also empties heat and the bar.
        score.NearMissMultiplierManager(false);
        score.AddNearMiss(5);
        Assert.Equal((25, 0, 0f), (score.totalScore, score.heat, score.heatBar.value));
    }

    [Fact]
    public void DifficultyRisesWithTheScoreFromZeroToOne()
    {
        Assert.Equal(0f, scene.score.GetDifficultyModifier());
        scene.score.totalScore = scene.score.maxDifficultyScore / 2;
        Assert.Equal(0.5f, scene.score.GetDifficultyModifier());
        // Triple the maximum score still gives 1, so the modifier is clamped.
        scene.score.totalScore = scene.score.maxDifficultyScore * 3;
        Assert.Equal(1f, scene.score.GetDifficultyModifier());
    }

    [Fact]
    public void EachHitCostsAHitpointAndAtZeroTheRunEndsAndIsSaved()
    {
        Assert.Equal(scene.health.MaxHealth, scene.health.hitpoints);
        scene.health.hitpoints = 2;
        scene.score.totalScore = 42;
        // The stray bullet travels along y = 4 and never reaches the player, while the one at x =
        // 1 moving left hits within half a second.
        Bullet stray = Spawn(0, 4, 1, 0);
        Spawn(1, 0, -1, 0);
        scene.Run(0.5f);
        Assert.Equal(1, scene.health.hitpoints);
        Assert.True(scene.player.activeSelf);

        Spawn(1, 0, -1, 0);
        scene.Run(0.5f);
        // The second hit takes the last hitpoint and ends the run, hiding the player and clearing
        // the stray bullet.
        Assert.True(scene.spawner.gameEnded && !scene.player.activeSelf && stray == null);
        Assert.False(scene.restartButton.activeSelf);
        Assert.Equal(0, scene.ads.runCount);

        // The restart button, the ad count and the save all wait for a delay that three more
        // seconds cover.
        scene.Run(3);
        Assert.True(scene.restartButton.activeSelf);
        Assert.Equal(1, scene.ads.runCount);
        Assert.Equal(new[] { 42 }, scene.scoreData.GetLeaderboardScores());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save.dat")));
    }

    [Fact]
    public void RestartRefillsHealthZeroesScoreAndHeatAndStartsTheSpawnLoop()
    {
        EndRun(42);
        // Heat is set by hand so the test can check that a restart zeroes it.
        scene.score.heat = 7;
        scene.ClickRestart();
        scene.Frame();

        Assert.Equal(scene.health.MaxHealth, scene.health.hitpoints);
        Assert.True(scene.player.activeSelf);
        Assert.Equal((0, 0, "00000000"), (scene.score.totalScore, scene.score.heat, scene.score.scoreText.text));
        Assert.False(scene.restartButton.activeSelf);
        Assert.All(scene.scoreData.leaderboardScoreTexts, text => Assert.False(text.enabled));
        Assert.Empty(GameObject.FindGameObjectsWithTag("ToDestroy"));
        // The first bullet of the restarted loop appears within 2.1 seconds.
        scene.Run(2.1f);
        Assert.NotEmpty(scene.spawner.Bullets);
    }
}
