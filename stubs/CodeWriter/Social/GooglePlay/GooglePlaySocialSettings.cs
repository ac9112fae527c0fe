// Stand-in for CodeWriter's GooglePlaySocialSettings asset (plain replacement): the one local
// player the sign-in stand-in signs in.
using UnityEngine;

namespace CodeWriter.Social.GooglePlay
{
    public sealed class GooglePlaySocialSettings : ScriptableObject
    {
        [SerializeField] private string m_playerId;

        public string playerId
        {
            get { return m_playerId; }
        }
    }
}
