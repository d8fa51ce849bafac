// Stand-ins for the ad services, not the services: Unity Ads, the admob plug-in, and the
// purchasing namespace that score.cs names. No ad is fetched or shown; each call prints a line.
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
        /// <summary>Reports Finished on a later frame, after Show has returned, as the service does after its video.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("ad " + placementId + " shown");
            Engine.Later(() => showOptions.resultCallback(ShowResult.Finished));
        }
    }
}

namespace UnityEngine.Purchasing
{
    /// <summary>Only so that score.cs's using compiles; nothing calls it.</summary>
    public static class UnityPurchasing { }
}

namespace admob
{
    public class Admob
    {
        static readonly Admob instance = new Admob();
        public static Admob Instance() => instance;
        public void initAdmob(string bannerId, string interstitialId) => UnityEngine.Debug.Log("admob init " + interstitialId);
        public void loadInterstitial() => UnityEngine.Debug.Log("admob interstitial loaded");
        public void showInterstitial() => UnityEngine.Debug.Log("admob interstitial shown");
    }
}
