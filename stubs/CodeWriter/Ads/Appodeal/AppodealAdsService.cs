// Stand-in for CodeWriter's AppodealAdsService (plain replacement, no ads network): rewarded and
// interstitial ads are always available and each show ends at once as watched; every show is
// logged to the console. Only a test sets testNoAds.
using CodeWriter.Async;

namespace CodeWriter.Ads.Appodeal
{
    public sealed class AppodealAdsService : IAdsService
    {
        // TEST-ONLY switch: a test's own call sets it so no ad is available (a show then ends as
        // Failed). No start, setting or file sets it; it is false unless a test sets it.
        public static bool testNoAds;

        public AppodealAdsService(string appKey, bool testDevice)
        {
        }

        public bool isInterstitialAdAvailable
        {
            get { return !testNoAds; }
        }

        public bool isRewardedAdAvailable
        {
            get { return !testNoAds; }
        }

        public Future<InterstitialShowResult> ShowInterstitialAd()
        {
            return Show("interstitial", InterstitialShowResult.Failed, InterstitialShowResult.Success);
        }

        public Future<RewardedAdShowResult> ShowRewardedAd()
        {
            return Show("rewarded", RewardedAdShowResult.Failed, RewardedAdShowResult.Success);
        }

        private static Future<TResult> Show<TResult>(string kind, TResult failed, TResult watched)
        {
            if (testNoAds)
            {
                UnityEngine.Debug.Log("Ads: no " + kind + " ad to show");
                return Future.Value(failed);
            }
            UnityEngine.Debug.Log("Ads: " + kind + " ad shown, watched");
            return Future.Value(watched);
        }
    }
}
