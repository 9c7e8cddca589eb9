// Stand-in for the Unity Ads service: it initializes, loads and shows at once and answers the
// listeners; a shown ad is printed to the console.
using System;

namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { UNKNOWN }
    public enum UnityAdsLoadError { UNKNOWN }
    public enum UnityAdsShowError { UNKNOWN }
    public enum UnityAdsShowCompletionState { COMPLETED }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string adUnitId);
        void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string adUnitId);
        void OnUnityAdsShowClick(string adUnitId);
        void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isSupported => true;

        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener initializationListener = null)
        {
            isInitialized = true;
            initializationListener?.OnInitializationComplete();
        }

        public static void Load(string adUnitId, IUnityAdsLoadListener loadListener) => loadListener.OnUnityAdsAdLoaded(adUnitId);

        public static void Show(string adUnitId, IUnityAdsShowListener showListener)
        {
            Console.WriteLine($"[ad] {adUnitId} shows");
            showListener.OnUnityAdsShowStart(adUnitId);
            showListener.OnUnityAdsShowComplete(adUnitId, UnityAdsShowCompletionState.COMPLETED);
        }
    }
}
