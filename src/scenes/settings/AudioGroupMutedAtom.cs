/*
 * A boolean atom tracking whether one audio group is muted: it reads the current state when
 * created and, only while active, listens for mute-change events, ignoring other groups.
 */
using CodeWriter.Async;
using CodeWriter.Audio;

namespace Assets.game.scenes.settings
{
	internal sealed class AudioGroupMutedAtom : Atom<bool>
	{
		public AudioGroupMutedAtom(string name) : base(()=> Audio.isGroupMuted(name), null)
		{
			groupName = name;
		}

		public string       groupName { get; private set; }

		protected override void OnActive()
		{
			Audio.groupMutedChanged += OnAudioGroupMutedChanged;
		}

		protected override void OnInactive()
		{
			Audio.groupMutedChanged -= OnAudioGroupMutedChanged;
		}

		private void OnAudioGroupMutedChanged(string name, bool muted)
		{
			if (name != groupName) {
				return;
			}
			value = muted;
		}

	}	// class AudioGroupMutedAtom
}
