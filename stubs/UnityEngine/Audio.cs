// Stand-in for Unity's audio: sources and clips as state, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float started;
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public int priority = 128;
        public float volume = 1f;

        // Playing lasts until Stop, or for a non-looping clip until its length of game time has passed.
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - started < clip.length); } }

        public void Play() { playing = true; started = Time.time; }
        public void Stop() { playing = false; }
    }
}
