// Stand-in for CodeWriter's ad show result types (plain replacement): how a shown ad ended.
namespace CodeWriter.Ads
{
    public enum InterstitialShowResult
    {
        Success,
        Failed
    }

    public enum RewardedAdShowResult
    {
        Success,
        Failed
    }
}
