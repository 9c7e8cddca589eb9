/*
 * These tests drive the bullet spawner and bullets frame by frame through the shared scene
 * harness, placing bullets with its Spawn helper or calling private spawner methods by reflection.
 * Each test then checks positions, facing, bullet states, score and destruction. Time moves only
 * through Frame and Run, so every outcome follows from the simulated seconds each test advances.
 */
using System;
using UnityEngine;
using Xunit;

public class BulletTests : SceneTest
{
    [Fact]
    public void SpawnLoopFiresFromBeyondTheEdgeAtTheTargetUntilTheGameEnds()
    {
        // The harness ends the spawn loop, so it is restarted here, and the large hitpoint pool
        // keeps stray hits from ending the run while the loop waits for a first bullet.
        scene.spawner.gameEnded = false;
        scene.health.hitpoints = 1000;
        while (scene.spawner.Bullets.Count == 0) scene.Frame();

        Transform bullet = scene.spawner.Bullets[0].transform;
        Vector3 from = bullet.position;
        // The start must lie outside the centred box with half-width 9/16 × 5 = 2.8125 and
        // half-height 5.
        Assert.True(Math.Abs(from.x) > 9f / 16 * 5 || Math.Abs(from.y) > 5);
        scene.Frame();
        Vector3 moved = (bullet.position - from).normalized, toTarget = (Vector3.zero - from).normalized;
        // The dot product of the two unit directions must exceed cos 21°, so after one frame the
        // bullet heads within 21 degrees of the line towards the origin.
        Assert.True(moved.x * toTarget.x + moved.y * toTarget.y > Mathf.Cos(21 * Mathf.Deg2Rad));

        scene.spawner.gameEnded = true;
        // Five seconds let any pattern already under way finish before the list is cleared, so the
        // later three seconds measure only new spawns.
        scene.Run(5);
        scene.spawner.Bullets.Clear();
        scene.Run(3);
        Assert.Empty(scene.spawner.Bullets);
    }

    [Fact]
    public void CountsAndDelaysFollowTheDifficulty()
    {
        // Burst is private, so it is reached by reflection and run as a coroutine; at difficulty
        // zero it fires 5 bullets within a second.
        scene.spawner.StartCoroutine((System.Collections.IEnumerator)Call(scene.spawner, "Burst"));
        scene.Run(1);
        Assert.Equal(5, scene.spawner.Bullets.Count);

        scene = Scene.Build();
        // A score equal to maxDifficultyScore puts the difficulty at its top, which raises the
        // same burst to 12 bullets.
        scene.score.totalScore = scene.score.maxDifficultyScore;
        scene.Frame();
        scene.spawner.StartCoroutine((System.Collections.IEnumerator)Call(scene.spawner, "Burst"));
        scene.Run(1);
        Assert.Equal(12, scene.spawner.Bullets.Count);
    }

    [Fact]
    public void BulletFliesFacingItsWayAndDiesAtTheEndOfItsLifetime()
    {
        // This copy is only instantiated and never launched through the spawner, so it must stay
        // where it was placed.
        GameObject idle = UnityEngine.Object.Instantiate(scene.spawner.bulletPrefabWave, new Vector3(0, 4, 0), Quaternion.identity);
        Bullet bullet = Spawn(4, 0, -1, 0);
        bullet.lifeTime = 0.5f;
        scene.Run(0.25f);

        Assert.Equal(new Vector3(0, 4, 0), idle.transform.position);
        // Starting at x = 4 and moving left, the bullet ends near 3.5 after 0.25 s, about 2 units
        // a second.
        Assert.InRange(bullet.transform.position.x, 3.4f, 3.6f);
        Assert.True((bullet.transform.rotation * new Vector3(1, 0, 0)).x < -0.99f);
        bullet.Reverse();
        scene.Frame();
        Assert.True((bullet.transform.rotation * new Vector3(1, 0, 0)).x > 0.99f);

        // With 0.55 s elapsed against a 0.5 s lifetime, the bullet must be gone.
        scene.Run(0.3f);
        Assert.True(bullet == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("ToDestroy"));
    }

    [Fact]
    public void OnlyAReversedBulletDestroysItselfAndTheBulletItTouches()
    {
        // Both pairs start 2 apart and close head-on, so they meet within the second each is
        // given.
        Bullet left = Spawn(-1, 4, 1, 0), right = Spawn(1, 4, -1, 0);
        scene.Run(1);
        Assert.True(left != null && right != null);

        Bullet reversed = Spawn(-1, -4, 1, 0), other = Spawn(1, -4, -1, 0);
        reversed.bulletState = BulletStates.reversed;
        scene.Run(1);
        Assert.True(reversed == null && other == null);
    }

    [Fact]
    public void TapSendsBackBulletsInBothZonesAndMarksTheNearMissOnes()
    {
        // The outer bullet starts 2.3 from the centre and the inner one 1.6; after 0.2 s only the
        // inner one is inside the near-miss zone.
        Bullet outer = Spawn(2.3f, 0, -1, 0), inner = Spawn(0, 1.6f, 0, -1);
        scene.Run(0.2f);
        Assert.Equal(BulletStates.inNearMissZone, inner.bulletState);
        float outerX = outer.transform.position.x;

        scene.Frame(tap: true);
        scene.Run(0.1f);

        Assert.Equal(BulletStates.inPointZone, outer.bulletState);
        Assert.Equal(BulletStates.markForDeletion, inner.bulletState);
        // A larger x shows the tap turned the outer bullet around so it moves away from the
        // centre.
        Assert.True(outer.transform.position.x > outerX);
        Assert.Equal(2, scene.score.nearMissMultiplier);
    }

    [Fact]
    public void PointZoneScoresALeavingBulletAndMakesItActive()
    {
        Bullet bullet = Spawn(2.3f, 0, -1, 0);
        scene.Frame();
        scene.Frame(tap: true);
        // Half a second gives the turned bullet time to leave the point zone, where its exit is
        // scored.
        scene.Run(0.5f);

        // Leaving at 2.6 of a maximum of 4 gives Lerp(1, 10, 0.35).
        Assert.Equal(4, scene.score.totalScore);
        Assert.Equal(BulletStates.active, bullet.bulletState);
    }

    [Fact]
    public void NearMissZoneScoresEveryExitAndRemovesOnlyTappedBullets()
    {
        Bullet tapped = Spawn(0, 1.6f, 0, -1);
        scene.Run(0.2f);
        scene.Frame(tap: true);
        scene.Run(1);

        // Leaving at 1.3 of a maximum of 2 gives 4 points, doubled by the near-miss tap.
        Assert.Equal(8, scene.score.totalScore);
        // Heat rises by the 4 points before the multiplier doubles them.
        Assert.Equal(4, scene.score.heat);
        Assert.True(tapped == null);
        Assert.DoesNotContain(tapped.gameObject, scene.playerInput.bullets);

        Bullet passing = Spawn(-2, 0.8f, 1, 0);
        while (scene.score.totalScore == 8) scene.Frame();
        // The exit adds 8, 4 points doubled by the multiplier the earlier tap left at 2, and the
        // bullet carries on instead of being removed.
        Assert.Equal(16, scene.score.totalScore);
        Assert.Equal(BulletStates.reversed, passing.bulletState);
        Assert.True(passing != null && passing.transform.position.x > 0);
    }
}
