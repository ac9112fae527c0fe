// Stand-in for CodeWriter's IAnalytics (the analytics interface, plain replacement).
namespace CodeWriter.Analytics
{
    public interface IAnalytics
    {
        // keyValues are name, value pairs.
        void TrackEvent(string name, params object[] keyValues);
    }
}
