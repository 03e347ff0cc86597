// Stand-in for Unity Ads: a rewarded video is ready and watched to the end unless a test says otherwise.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool Ready = true;
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string placementId) { return Ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (Ready) Engine.Print("rewarded video " + placementId);
            showOptions?.resultCallback?.Invoke(Ready ? Result : ShowResult.Failed);
        }
    }
}
