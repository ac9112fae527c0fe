// Stand-in for the framework's CodeWriter.Logging.ILog (plain replacement): a named logger.
namespace CodeWriter.Logging
{
    public interface ILog
    {
        void Debug(string message);
        void DebugFormat(string format, params object[] args);
    }
}
