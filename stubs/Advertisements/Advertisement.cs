// Stand-in for Unity Ads: initializes and loads at once, and plays a blank ad that starts and completes on the next frame.
namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError
    {
        UNKNOWN = 0,
    }

    public enum UnityAdsLoadError
    {
        UNKNOWN = 0,
    }

    public enum UnityAdsShowError
    {
        UNKNOWN = 0,
    }

    public enum UnityAdsShowCompletionState
    {
        COMPLETED = 1,
    }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();

        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);

        void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message);

        void OnUnityAdsShowStart(string placementId);

        void OnUnityAdsShowClick(string placementId);

        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
        /// <summary>
        /// This is always true in this stub, whereas Unity Ads reports false on platforms it does
        /// not support.
        /// </summary>
        public static bool isSupported { get { return true; } }

        /// <summary>
        /// gameId and testMode are ignored here, and failure never fires; Unity Ads can report
        /// failure through OnInitializationFailed.
        /// </summary>
        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener initializationListener)
        {
            initializationListener?.OnInitializationComplete();
        }

        public static void Load(string placementId, IUnityAdsLoadListener listener)
        {
            listener?.OnUnityAdsAdLoaded(placementId);
        }

        public static void Show(string placementId, IUnityAdsShowListener showListener)
        {
            Debug.Log("Unity Ads: showing a blank ad for " + placementId);
            EngineHost.NextFrame(() =>
            {
                showListener?.OnUnityAdsShowStart(placementId);
                showListener?.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
            });
        }
    }
}
