// Stand-in for the Unity Ads service: no ad can be shown here, so every show reports Failed by default.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported = true;
        public static bool isInitialized { get; private set; }
        public static bool TestMode { get; private set; }

        /// <summary>For tests: the result the next Show reports (then reset to Failed).</summary>
        public static ShowResult NextResult = ShowResult.Failed;

        public static void Initialize(string gameId, bool testMode)
        {
            TestMode = testMode; isInitialized = true;
        }

        /// <summary>Reports NextResult at once to options.resultCallback.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = NextResult;
            NextResult = ShowResult.Failed;
            options?.resultCallback?.Invoke(result);
        }
    }
}
