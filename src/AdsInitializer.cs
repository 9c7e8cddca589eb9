using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsInitializer : MonoBehaviour, IUnityAdsInitializationListener
{
    [SerializeField] private string androidGameId = "YOUR_ANDROID_GAME_ID";
    [SerializeField] private string iosGameId = "YOUR_IOS_GAME_ID";
    [SerializeField] private bool testMode = true;
    private string gameId;

    void Awake()
    {
        gameId = androidGameId;
#if UNITY_IOS
        gameId = iosGameId;
#endif
    }

    IEnumerator Start()
    {
        yield return null; // wait 1 frame
        Advertisement.Initialize(gameId, testMode, this);
    }



    // ===== REQUIRED CALLBACKS =====
    public void OnInitializationComplete()
    {
        Debug.Log("Ads Initialized");
    }

    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        Debug.Log($"Ads Init Failed: {message}");
    }
}
