// Stand-in for CodeWriter's AudioEvent asset (plain replacement, no clips): the fields of its
// asset files (the name the game plays it by, its mute group, whether it loops); with no sound,
// nothing reads them.
using UnityEngine;

#pragma warning disable CS0169

namespace CodeWriter.Audio
{
    public sealed class AudioEvent : ScriptableObject
    {
        [SerializeField] private string m_name;
        [SerializeField] private string m_group;
        [SerializeField] private bool m_loop;
    }
}
