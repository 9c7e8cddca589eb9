using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the start's scene with its own save folder, runs its first frame and keeps what the
/// game prints. The spawn loop is ended unless a test starts it again.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected Scene scene;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(output);
        NearMissManager.bulletInZone = false;
        scene = Scene.Build();
        scene.spawner.gameEnded = true;
        scene.Frame();
    }

    public void Dispose() => Console.SetOut(console);

    protected string Output => output.ToString();

    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

    /// <summary>Fires a bullet as the spawner's patterns do.</summary>
    protected Bullet Spawn(float x, float y, float dx, float dy)
    {
        Call(scene.spawner, "Spawn", new Vector3(x, y, 0), new Vector3(dx, dy, 0), scene.spawner.bulletPrefabBurst);
        return scene.spawner.Bullets[^1].GetComponent<Bullet>();
    }

    protected void EndRun(int score)
    {
        scene.score.totalScore = score;
        scene.health.hitpoints = 1;
        Spawn(1, 0, -1, 0);
        scene.Run(3.5f);
    }
}
