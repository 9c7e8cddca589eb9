// Stand-in for the Unity Ads service: it initializes, loads and shows at once and answers the
// listeners; a shown ad is printed to the console. A show needs a loaded ad and uses it up.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { UNKNOWN }
    public enum UnityAdsLoadError { UNKNOWN, NO_FILL }
    public enum UnityAdsShowError { UNKNOWN, NOT_READY }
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
            // Initialization completes within this call and the listener hears of it at once; the
            // Unity Ads SDK initializes asynchronously and reports later.
            isInitialized = true;
            initializationListener?.OnInitializationComplete();
        }

        /// <summary>Set by a test: the next load finds no ad to fill it.</summary>
        public static bool noFillOnNextLoad;
        private static readonly HashSet<string> loaded = new HashSet<string>();

        public static void Load(string adUnitId, IUnityAdsLoadListener loadListener)
        {
            if (noFillOnNextLoad)
            {
                noFillOnNextLoad = false;
                loadListener.OnUnityAdsFailedToLoad(adUnitId, UnityAdsLoadError.NO_FILL, "no fill");
                return;
            }
            loaded.Add(adUnitId);
            loadListener.OnUnityAdsAdLoaded(adUnitId);
        }

        public static void Show(string adUnitId, IUnityAdsShowListener showListener)
        {
            if (!loaded.Remove(adUnitId))
            {
                showListener.OnUnityAdsShowFailure(adUnitId, UnityAdsShowError.NOT_READY, "not loaded");
                return;
            }
            Console.WriteLine($"[ad] {adUnitId} shows");
            showListener.OnUnityAdsShowStart(adUnitId);
            // Start and completion are reported together at once, while the SDK reports them as
            // the ad plays.
            showListener.OnUnityAdsShowComplete(adUnitId, UnityAdsShowCompletionState.COMPLETED);
        }
    }
}
