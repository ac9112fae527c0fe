// Stand-in for CodeWriter's IAdsService (the ads network interface, plain replacement).
using CodeWriter.Async;

namespace CodeWriter.Ads
{
    public interface IAdsService
    {
        bool isInterstitialAdAvailable { get; }

        bool isRewardedAdAvailable { get; }

        Future<InterstitialShowResult> ShowInterstitialAd();

        Future<RewardedAdShowResult> ShowRewardedAd();
    }
}
