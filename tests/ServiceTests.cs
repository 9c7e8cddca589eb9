/*
 * These tests cover the services around a run. They check the ten-entry leaderboard and its save
 * file, how a save with a forged hash or truncated contents is rejected, and when the interstitial
 * ad shows. They also check the sound helper and that slow motion and screen shake restore the
 * time scale and camera.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServiceTests : SceneTest
{
    [Fact]
    public void LeaderboardKeepsTheTenHighestScoresAndReadsThemBack()
    {
        // Twelve scores are added in mixed order; only the ten highest remain, sorted from high to
        // low.
        foreach (int score in new[] { 30, 120, 10, 50, 110, 20, 100, 40, 90, 60, 80, 70 })
            scene.scoreData.AddScore(score);
        int[] top = { 120, 110, 100, 90, 80, 70, 60, 50, 40, 30 };
        Assert.Equal(top, scene.scoreData.GetLeaderboardScores());

        // The rebuilt scene shares the same save folder, so its leaderboard comes from the file
        // the first scene wrote.
        scene = Scene.Build();
        scene.Frame();
        Assert.Equal(top, DataStorageManager.Instance.Load());
        // Each text line holds the rank, a colon, three spaces and the score padded to eight
        // digits.
        Assert.Equal("1:   00000120", scene.scoreData.leaderboardScoreTexts[0].text);
        Assert.Equal("10:   00000030", scene.scoreData.leaderboardScoreTexts[9].text);
    }

    [Fact]
    public void TamperedOrTruncatedSaveReadsAsAnEmptyList()
    {
        DataStorageManager storage = DataStorageManager.Instance;
        string save = Path.Combine(Application.persistentDataPath, "save.dat");
        // The wrapper is encrypted with the storage's own private Encrypt, so it decrypts normally
        // and is rejected only because its hash does not match the JSON.
        var wrapper = new SaveWrapper { json = JsonUtility.ToJson(new LeaderboardData(new() { 999 })), hash = "forged" };
        File.WriteAllText(save, (string)Call(storage, "Encrypt", JsonUtility.ToJson(wrapper)));

        Assert.Empty(storage.Load());
        Assert.Contains("Save file tampered!", Output);

        scene.scoreData.AddScore(5);
        // Dropping the last five characters leaves a file that can't be read, and Load still
        // returns an empty list.
        File.WriteAllText(save, File.ReadAllText(save)[..^5]);
        Assert.Empty(storage.Load());
        // After the unreadable save, the score 5 is gone and the leaderboard starts over from 7.
        scene.scoreData.AddScore(7);
        Assert.Equal(new[] { 7 }, storage.Load());
    }

    [Fact]
    public void InterstitialShowsEveryThirdRunAndLoadsTheNextAfterIt()
    {
        scene.Frame();
        Assert.Contains("Ads Initialized", Output);

        scene.ads.OnRunEnded();
        scene.ads.OnRunEnded();
        Assert.DoesNotContain("[ad]", Output);
        Advertisement.noFillOnNextLoad = true;
        // The third ended run shows the ad and resets the count, and the following load fails
        // because no fill was forced.
        scene.ads.OnRunEnded();
        Assert.Contains("[ad] Interstitial1 shows", Output);
        Assert.Contains("Load Failed: no fill", Output);
        Assert.Equal(0, scene.ads.runCount);

        // The next show fails for want of an ad and loads one, so the one after shows.
        for (int run = 0; run < 6; run++) scene.ads.OnRunEnded();
        Assert.Contains("Show Failed: not loaded", Output);
        // Six more runs are two more thirds, and only the second of those shows, so there are two
        // shows in total.
        Assert.Equal(2, Output.Split('\n').Count(line => line.Trim() == "[ad] Interstitial1 shows"));
    }

    [Fact]
    public void PlaySFXPlaysTheSourceAtTheEffectsPlace()
    {
        scene.sfx.PlaySFX(SFX.uiClick);
        Assert.EndsWith("[sound] uiClick", Output.Trim());
    }

    [Fact]
    public void SlowMoAndScreenShakeEndWhereTheyBegan()
    {
        VFXManager.Instance.SlowMo(0.5f, 1f);
        Assert.Equal(0.5f, Time.timeScale);
        // The 1.1 s run passes the 1 s slow-motion span, so the time scale returns to 1.
        scene.Run(1.1f);
        Assert.Equal(1f, Time.timeScale);

        Vector3 home = scene.camera.transform.position;
        VFXManager.Instance.ScreenShake(0.2f, 1f);
        Assert.NotEqual(home, scene.camera.transform.position);
        // The 0.3 s run outlasts the 0.2 s shake, so the camera must be back at its starting
        // position.
        scene.Run(0.3f);
        Assert.Equal(home, scene.camera.transform.position);
    }
}
