// A plain stand-in for the ads service, not the service itself: no video is shown; once initialized an
// ad is always ready and ends Finished, before that it ends Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported = true;
        public static bool isInitialized;

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options) => options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
    }
}
