// Stand-in for CodeWriter's AudioPlayer (plain replacement, no sound output): keeps whether its
// looping event is playing and how often it was started.
namespace CodeWriter.Audio
{
    public sealed class AudioPlayer
    {
        internal AudioPlayer(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
        public string group { get; internal set; }
        public bool loop { get; internal set; }

        // True from Play until Stop for a looping event; a one-shot event never stays playing.
        public bool isPlaying { get; private set; }

        public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
            isPlaying = loop;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
