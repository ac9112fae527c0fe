// Stand-in for CodeWriter's IHasProbability (plain replacement): the weight of an item for
// ProbabilitySwitcher.
namespace CodeWriter.Switchers.Probability
{
    public interface IHasProbability
    {
        float probability { get; }
    }
}
