// Stand-in for the framework's CodeWriter.Logging logger factory (plain replacement): what
// LogManager.factory is set to.
namespace CodeWriter.Logging
{
    public interface ILoggerFactory
    {
        ILog GetLogger(string name);
    }
}
