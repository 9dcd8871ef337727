// Stands in for UnityEngine.Video.VideoPlayer: prepares at once and reaches its loop point after a short simulated time.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoClip : Object
    {
        internal VideoClip() { }
    }

    public sealed class VideoPlayer : Behaviour
    {
        /// <summary>
        /// Every video lasts one second here, whatever its clip or url.
        /// </summary>
        const float length = 1;
        float playedFor = -1;

        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public bool isPrepared { get; private set; }

        public void Prepare() => isPrepared = true;
        public void Play() { isPrepared = true; playedFor = 0; }
        public void Stop() { playedFor = -1; isPrepared = false; }

        internal override void Tick(float dt)
        {
            if (playedFor < 0) return;
            playedFor += dt;
            if (playedFor >= length)
            {
                playedFor = 0;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
