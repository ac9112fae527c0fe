// Stand-in for CodeWriter's HockeyAppService (plain replacement, reports nothing): records the
// settings it was started with.
using CodeWriter.Async;

namespace CodeWriter.HockeyApp
{
    public sealed class HockeyAppService
    {
        public HockeyAppSettings settings { get; private set; }

        public Future Initialize(HockeyAppSettings settings)
        {
            this.settings = settings;
            return Future.Value();
        }
    }
}
