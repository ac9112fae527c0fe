// Stand-in for OEPFramework's Engine (plain replacement: the application quit/pause events).
// The host raises them: GameLoop.OnApplicationQuit calls Engine.applicationQuit.Invoke() and
// GameLoop.OnApplicationPause(bool paused) calls Engine.applicationPause.Invoke(paused).
using System.Collections.Generic;

namespace OEPFramework
{
    public delegate void EngineEventHandler(params object[] args);

    public static class Engine
    {
        public static readonly EngineEvent applicationQuit = new EngineEvent();
        public static readonly EngineEvent applicationPause = new EngineEvent();
    }

    // Handlers run by priority, higher first; equal priorities run in connection order.
    public sealed class EngineEvent
    {
        private sealed class Handler
        {
            public EngineEventHandler handler;
            public int priority;
            public bool removed;
        }

        private readonly List<Handler> m_handlers = new List<Handler>();

        public void Connect(EngineEventHandler handler, int priority = 0)
        {
            var h = new Handler { handler = handler, priority = priority };
            var index = m_handlers.Count;
            while (index > 0 && m_handlers[index - 1].priority < priority)
            {
                index--;
            }
            m_handlers.Insert(index, h);
        }

        public void DisconnectAll()
        {
            foreach (var h in m_handlers)
            {
                h.removed = true;
            }
            m_handlers.Clear();
        }

        public void Invoke(params object[] args)
        {
            foreach (var h in m_handlers.ToArray())
            {
                if (!h.removed)
                {
                    h.handler(args);
                }
            }
        }
    }
}
