// Stand-in for the Unity Ads service (UnityEngine.Advertisements): an ad is always ready and is
// reported as watched to the end, unless the host's user skipped it or a test says otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        internal static bool ready = true;
        internal static ShowResult nextResult = ShowResult.Finished;
        internal static List<string> shown = new List<string>();

        public static bool IsReady() => ready;
        public static bool IsReady(string placementId) => ready;

        public static void Show() => Show(null, null);

        public static void Show(string placementId, ShowOptions options)
        {
            var result = ready ? nextResult : ShowResult.Failed;
            if (ready) shown.Add(placementId ?? "video");
            nextResult = ShowResult.Finished;
            options?.resultCallback?.Invoke(result);
        }
    }
}
