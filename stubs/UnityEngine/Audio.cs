// Stands in for Unity's AudioSource and AudioClip: nothing is heard, the playing state is kept in simulated time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float m_Length = 1;
        internal AudioClip() { }
        public float length => m_Length;
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float oneShotLeft;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float time { get; set; }
        public bool isPlaying => playing || oneShotLeft > 0;

        public void Play() { time = 0; playing = clip != null; paused = false; }
        public void Stop() { time = 0; playing = paused = false; oneShotLeft = 0; }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void UnPause() { if (paused) { playing = true; paused = false; } }
        // A one-shot plays beside the source's own clip and leaves it alone.
        public void PlayOneShot(AudioClip clip) { if (clip != null) oneShotLeft = Mathf.Max(oneShotLeft, clip.length); }

        internal override void Tick(float dt)
        {
            oneShotLeft -= dt;
            if (!playing) return;
            time += dt;
            if (time >= clip.length) { time = 0; playing = false; }
        }
    }
}
