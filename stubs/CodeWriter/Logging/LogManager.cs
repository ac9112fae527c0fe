// Stand-in for the framework's CodeWriter.Logging.LogManager (plain replacement). Loggers are
// taken in static initializers, before the game sets the factory, so each logger asks the
// current factory when it logs; with no factory set nothing is written.
using System;
using System.Collections.Generic;

namespace CodeWriter.Logging
{
    public static class LogManager
    {
        public static ILoggerFactory factory { get; set; }

        public static ILog GetLogger(Type type)
        {
            return new LazyLog(type.FullName);
        }

        private sealed class LazyLog : ILog
        {
            private readonly string m_name;
            private ILoggerFactory m_factory;
            private ILog m_log;

            public LazyLog(string name)
            {
                m_name = name;
            }

            private ILog Current
            {
                get
                {
                    var f = factory;
                    if (f == null)
                    {
                        return null;
                    }
                    if (f != m_factory)
                    {
                        m_factory = f;
                        m_log = f.GetLogger(m_name);
                    }
                    return m_log;
                }
            }

            public void Debug(string message)
            {
                var log = Current;
                if (log != null)
                {
                    log.Debug(message);
                }
            }

            public void DebugFormat(string format, params object[] args)
            {
                var log = Current;
                if (log != null)
                {
                    log.DebugFormat(format, args);
                }
            }
        }
    }
}
