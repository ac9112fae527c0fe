// Stand-in for CodeWriter's Audio (static entry point of the audio library, plain replacement, no
// sound output): players that play nothing, and mute flags per group kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Audio
{
    public static class Audio
    {
        private const string MutedPrefsKeyPrefix = "Audio.muted.";

        private static readonly Dictionary<string, bool> s_muted = new Dictionary<string, bool>();

        public static event Action<string, bool> groupMutedChanged;

        // Starts afresh: the mute flags are read again from PlayerPrefs.
        public static void Init(AudioEvent[] events)
        {
            s_muted.Clear();
            foreach (var audioEvent in events)
            {
                if (audioEvent == null)
                {
                    UnityEngine.Debug.LogError("Audio: an audio event was not found");
                }
            }
        }

        public static AudioPlayer GetPlayer(string name)
        {
            return new AudioPlayer();
        }

        public static bool isGroupMuted(string group)
        {
            bool muted;
            if (!s_muted.TryGetValue(group, out muted))
            {
                muted = PlayerPrefs.GetInt(MutedPrefsKeyPrefix + group, 0) != 0;
                s_muted[group] = muted;
            }
            return muted;
        }

        public static void SetGroupMuted(string group, bool muted)
        {
            if (isGroupMuted(group) == muted)
            {
                return;
            }
            s_muted[group] = muted;
            PlayerPrefs.SetInt(MutedPrefsKeyPrefix + group, muted ? 1 : 0);
            if (groupMutedChanged != null)
            {
                groupMutedChanged(group, muted);
            }
        }
    }
}
