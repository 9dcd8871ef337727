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
        bool paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { time = 0; isPlaying = clip != null; paused = false; }
        public void Stop() { time = 0; isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
        // A one-shot does not touch the source's own clip.
        public void PlayOneShot(AudioClip clip) { }

        internal override void Tick(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (time >= clip.length) Stop();
        }
    }
}
