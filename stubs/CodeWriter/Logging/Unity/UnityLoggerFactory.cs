// Stand-in for the framework's CodeWriter.Logging.Unity.UnityLoggerFactory (plain replacement):
// loggers writing "[name] message" through UnityEngine.Debug.Log. Messages below logType are
// dropped (the game sets Info, so its Debug messages are not written).
using System;
using System.Globalization;

namespace CodeWriter.Logging.Unity
{
    public sealed class UnityLoggerFactory : ILoggerFactory
    {
        public enum LogType
        {
            Debug,
            Info,
            Warning,
            Error
        }

        public LogType logType { get; set; }

        public ILog GetLogger(string name)
        {
            return new UnityLog(this, name);
        }

        private sealed class UnityLog : ILog
        {
            private readonly UnityLoggerFactory m_factory;
            private readonly string m_name;

            public UnityLog(UnityLoggerFactory factory, string name)
            {
                m_factory = factory;
                m_name = name;
            }

            public void Debug(string message)
            {
                if (m_factory.logType <= LogType.Debug)
                {
                    UnityEngine.Debug.Log("[" + m_name + "] " + message);
                }
            }

            public void DebugFormat(string format, params object[] args)
            {
                if (m_factory.logType <= LogType.Debug)
                {
                    UnityEngine.Debug.Log("[" + m_name + "] " + string.Format(CultureInfo.InvariantCulture, format, args));
                }
            }
        }
    }
}
