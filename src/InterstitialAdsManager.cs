/*
 * Keeps one persistent interstitial ad manager. It loads an ad at start, counts finished runs and
 * shows an ad every showEveryXRuns runs. A new ad is loaded after each show completes or fails.
 * Load and show results arrive through the Unity Ads listener callbacks.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class InterstitialAdsManager : MonoBehaviour,
    IUnityAdsLoadListener,
    IUnityAdsShowListener
{
    public static InterstitialAdsManager Instance;

    private string adUnitId = "Interstitial1";

    public int runCount = 0;
    public int showEveryXRuns = 3;

    void Awake()
    {
        // The first instance survives scene loads, and any later duplicate destroys its own
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        

    }

    
    private void Start()
    {
        LoadAd();
    }

    // ===== PUBLIC API =====
    public void OnRunEnded()
    {
        runCount++;

        // With the default of 3, runs one and two are only counted. Run three shows the ad and
        // resets the count.
        if (runCount >= showEveryXRuns)
        {
            ShowAd();
            runCount = 0;
        }
    }

    // ===== LOAD =====
    public void LoadAd()
    {
        Advertisement.Load(adUnitId, this);
    }

    // ===== SHOW =====
    public void ShowAd()
    {
        // A show is attempted whenever the SDK is initialized and supported, whether or not a load
        // has succeeded.
        if (Advertisement.isInitialized && Advertisement.isSupported)
        {
            Advertisement.Show(adUnitId, this);
        }
        else
        {
            Debug.Log("Ad not ready");
        }
    }

    // ===== CALLBACKS =====
    public void OnUnityAdsAdLoaded(string adUnitId)
    {
        Debug.Log("Interstitial Loaded");
    }

    public void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message)
    {
        Debug.Log($"Load Failed: {message}");
    }

    public void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState state)
    {
        Debug.Log("Interstitial Closed");
        LoadAd();
    }

    public void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message)
    {
        Debug.Log($"Show Failed: {message}");
        // A show fails when the last load failed too, so the next ad is loaded here as well.
        LoadAd();
    }

    public void OnUnityAdsShowStart(string adUnitId) { }
    public void OnUnityAdsShowClick(string adUnitId) { }
}
