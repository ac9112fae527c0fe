// Stand-in for CodeWriter's HockeyAppService (plain replacement, reports nothing).
using CodeWriter.Async;

namespace CodeWriter.HockeyApp
{
    public sealed class HockeyAppService
    {
        public Future Initialize(HockeyAppSettings settings)
        {
            return Future.Value();
        }
    }
}
