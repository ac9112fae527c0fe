// Stand-in for CodeWriter's UnityAnalytics (plain replacement, sends nothing): records each event
// as a line "name key=value ..." and logs it to the console.
using System.Collections.Generic;
using System.Text;

namespace CodeWriter.Analytics.Unity
{
    public sealed class UnityAnalytics : IAnalytics
    {
        private readonly List<string> m_events = new List<string>();

        public IList<string> trackedEvents
        {
            get { return m_events.AsReadOnly(); }
        }

        public void TrackEvent(string name, params object[] keyValues)
        {
            var line = new StringBuilder(name);
            if (keyValues != null)
            {
                for (var i = 0; i + 1 < keyValues.Length; i += 2)
                {
                    line.Append(' ').Append(keyValues[i]).Append('=').Append(keyValues[i + 1]);
                }
            }
            m_events.Add(line.ToString());
            UnityEngine.Debug.Log("Analytics: " + line);
        }
    }
}
