// Stand-in for CodeWriter's AudioEvent asset (plain replacement, no clips): the name the game
// plays it by, its mute group, and whether it loops until stopped.
using UnityEngine;

namespace CodeWriter.Audio
{
    public sealed class AudioEvent : ScriptableObject
    {
        [SerializeField] private string m_name;
        [SerializeField] private string m_group;
        [SerializeField] private bool m_loop;

        public string eventName
        {
            get { return m_name; }
        }

        public string group
        {
            get { return m_group; }
        }

        public bool loop
        {
            get { return m_loop; }
        }
    }
}
