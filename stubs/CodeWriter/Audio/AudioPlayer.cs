// Stand-in for CodeWriter's AudioPlayer (plain replacement, no sound output): Play and Stop do
// nothing.
namespace CodeWriter.Audio
{
    public sealed class AudioPlayer
    {
        internal AudioPlayer()
        {
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
