/*
 * Builds one scene by constructing GameObjects and components and wiring their fields, including
 * two non-public fields set through reflection. Construction runs no script code, so Awake and
 * Start first run on the first Frame, after all wiring is done. Frame sets the pointer press for
 * exactly one engine frame. Run and ClickRestart are built on Frame and on the restart button's
 * active state.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as the Unity scene holds it, with every serialized field that the
/// scripts read wired. A bullet from beyond the screen's edge crosses the point zone, then the
/// near-miss zone, then hits the player's hitbox.
/// </summary>
public class Scene
{
    /// <summary>
    /// Frame advances the engine's unscaled clock by this much, and Run counts frames by it.
    /// </summary>
    public const float FrameTime = 1f / 60;

    public Camera camera;
    public GameObject player, restartButton;
    public HealthManager health;
    public NearMissManager nearMiss;
    public PointZone pointZone;
    public BulletSpawner spawner;
    public PlayerInput playerInput;
    public ScoreManager score;
    public SFXManager sfx;
    public ScoreDataManager scoreData;
    public InterstitialAdsManager ads;

    public static Scene Build()
    {
        // Clears earlier objects, pending destroys, coroutines and contacts and resets the clocks,
        // so a second Build starts from nothing; it must come first, since each new GameObject
        // joins the scene as it is constructed.
        Engine.Reset();
        var s = new Scene();
        s.camera = Add<Camera>("Main Camera");
        // Camera.main finds the camera by this tag, and VFXManager's shake moves Camera.main.
        s.camera.gameObject.tag = "MainCamera";
        s.camera.transform.position = new Vector3(0, 0, -10);
        // With the default orthographic size of 5, ViewportToWorldPoint spans y from -5 to 5 and x
        // from -2.8125 to 2.8125 (5 × 9/16).
        s.camera.aspect = 9f / 16f;

        s.player = new GameObject("Player");
        // All three trigger circles sit at the origin, nested by radius 0.3, 1.2 and 2.5; the
        // player object itself has no collider.
        s.health = Trigger<HealthManager>("Hitbox", 0.3f);
        s.nearMiss = Trigger<NearMissManager>("NearMissZone", 1.2f);
        s.pointZone = Trigger<PointZone>("PointZone", 2.5f);
        s.spawner = Add<BulletSpawner>("BulletSpawner");
        s.playerInput = Add<PlayerInput>("PlayerInput");

        s.score = Add<ScoreManager>("ScoreManager");
        s.score.scoreText = Add<TextMeshProUGUI>("Score");
        s.score.heatBar = Add<Slider>("HeatBar");
        s.score.heatButton = Add<Button>("HeatButton");
        Add<VFXManager>("VFXManager");
        s.sfx = Add<SFXManager>("SFXManager");
        // One audio source per SFX value, named after it and added in the order Enum.GetValues
        // gives.
        foreach (SFX effect in Enum.GetValues<SFX>())
            s.sfx.audiosources.Add(Add<AudioSource>(effect.ToString()));

        Add<DataStorageManager>("DataStorageManager");
        s.scoreData = Add<ScoreDataManager>("ScoreDataManager");
        s.scoreData.leaderboardScoreTexts = new();
        for (int i = 1; i <= 10; i++)
            s.scoreData.leaderboardScoreTexts.Add(Add<TextMeshProUGUI>("Leaderboard " + i));
        s.ads = Add<InterstitialAdsManager>("InterstitialAdsManager");
        Add<AdsInitializer>("AdsInitializer");
        s.restartButton = new GameObject("RestartButton");

        // The spawner and the health manager get these same Animator instances, so one plays a
        // state that the other reads.
        var scoreAnimation = s.score.scoreText.gameObject.AddComponent<Animator>();
        var heatButtonAnimation = s.score.heatButton.gameObject.AddComponent<Animator>();
        var exitButtonAnimation = s.restartButton.AddComponent<Animator>();
        // One near-miss effect prefab is shared by all four bullet prefabs.
        GameObject nearMissEffect = Effect("NearMissEffect");

        BulletSpawner spawner = s.spawner;
        spawner.bulletPrefabBurst = Bullet("BurstBullet", nearMissEffect);
        spawner.bulletPrefabSpiral = Bullet("SpiralBullet", nearMissEffect);
        spawner.bulletPrefabWave = Bullet("WaveBullet", nearMissEffect);
        spawner.bulletPrefabChaosSpiral = Bullet("ChaosSpiralBullet", nearMissEffect);
        spawner.scoreDataManager = s.scoreData;
        spawner.target = s.player.transform;
        spawner.playerInput = s.playerInput;
        spawner.scoreManager = s.score;
        spawner.scoreAnimation = scoreAnimation;
        spawner.HeatButtomAnimation = heatButtonAnimation;
        spawner.restartButton = s.restartButton;
        spawner.healthManager = s.health;
        spawner.exitButonAnimator = exitButtonAnimation;
        spawner.sfxManager = s.sfx;

        HealthManager health = s.health;
        health.spawner = spawner;
        health.deathEffectPrefab = Effect("DeathEffect");
        health.player = s.player;
        health.scoreAnimation = scoreAnimation;
        health.heatButtonAnimator = heatButtonAnimation;
        health.exitButtonAnimator = exitButtonAnimation;
        health.restartButton = s.restartButton;
        health.interstitialAdsManager = s.ads;
        health.scoreDataManager = s.scoreData;
        health.sfxManager = s.sfx;
        // A separate source, so its Play prints "[sound] hit".
        health.audioSource = Add<AudioSource>("hit");

        // These fields are non-public, so they are set through reflection; a renamed field makes
        // GetField return null and SetValue throw at build time.
        SetSerialized(s.nearMiss, "playerInput", s.playerInput);
        SetSerialized(s.pointZone, "maxNearMissDistance", 4f);
        return s;
    }

    /// <summary>Runs one frame; with tap, the pointer is pressed in it.</summary>
    public void Frame(bool tap = false)
    {
        // Set before Engine.Frame runs Update and cleared after it, so the press is seen in this
        // frame only.
        Pointer.current.press.wasPressedThisFrame = tap;
        Engine.Frame(FrameTime);
        Pointer.current.press.wasPressedThisFrame = false;
    }

    public void Run(float seconds)
    {
        // Run(0.5f) runs about 30 frames; t sums FrameTime in float, so rounding can add one
        // frame.
        for (float t = 0; t < seconds; t += FrameTime) Frame();
    }

    /// <summary>The restart button's click, while the button is shown.</summary>
    public void ClickRestart()
    {
        // While the button is hidden, the click is ignored.
        if (restartButton.activeSelf) spawner.RestartGame();
    }

    /// <summary>
    /// The new GameObject joins the active scene at once.
    /// </summary>
    private static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// The returned behaviour shares its object with the trigger circle, so the engine sends it
    /// that circle's trigger enter and exit messages.
    /// </summary>
    private static T Trigger<T>(string name, float radius) where T : MonoBehaviour, new()
    {
        var collider = Add<CircleCollider2D>(name);
        collider.isTrigger = true;
        collider.radius = radius;
        return collider.gameObject.AddComponent<T>();
    }

    private static GameObject Effect(string name)
    {
        // Instantiate copies the tag, so every spawned copy carries ToDestroy.
        GameObject effect = Engine.Prefab(name);
        effect.tag = "ToDestroy";
        return effect;
    }

    private static GameObject Bullet(string name, GameObject nearMissEffect)
    {
        // The prefab stays out of the scene and never runs its Bullet itself; each Instantiate
        // copy gets a Bullet whose Awake and Start run on its first frame.
        GameObject prefab = Engine.Prefab(name);
        prefab.tag = "Bullet";
        // A non-trigger circle, so overlapping a trigger zone sends OnTriggerEnter2D to both
        // sides.
        prefab.AddComponent<CircleCollider2D>().radius = 0.1f;
        Bullet bullet = prefab.AddComponent<Bullet>();
        bullet.speed = 2f;
        bullet.nearMissEffectPrefab = nearMissEffect;
        return prefab;
    }

    private static void SetSerialized(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
}
