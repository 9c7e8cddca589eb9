using System.Collections;
using UnityEngine;

/// <summary>
/// Screen shake and slow motion. Both time themselves in unscaled time, so slow motion does not
/// stretch them.
/// </summary>
public class VFXManager : MonoBehaviour
{
    public static VFXManager Instance;

    private Vector3 cameraHome;
    private int shakesRunning = 0;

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

    public void ScreenShake(float duration, float magnitude)
    {
        StartCoroutine(Shake(duration, magnitude));
    }

    public void SlowMo(float timeScale, float duration)
    {
        StartCoroutine(SlowMotion(timeScale, duration));
    }

    IEnumerator Shake(float duration, float magnitude)
    {
        Transform cam = Camera.main.transform;
        // Overlapping shakes share the place where the first one found the camera.
        if (shakesRunning++ == 0) cameraHome = cam.position;

        float end = Time.unscaledTime + duration;
        while (Time.unscaledTime < end)
        {
            cam.position = cameraHome + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * magnitude;
            yield return null;
        }

        if (--shakesRunning == 0) cam.position = cameraHome;
    }

    IEnumerator SlowMotion(float timeScale, float duration)
    {
        Time.timeScale = timeScale;
        float end = Time.unscaledTime + duration;
        while (Time.unscaledTime < end)
            yield return null;
        Time.timeScale = 1f;
    }
}
