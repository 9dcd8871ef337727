/*
 * Plays the background clips in turn with a silent gap between tracks and volume fades at each
 * track's start and end, following the profile's music setting. Update does the work each frame;
 * MusicChangedHandler and Pause switch it off through _Off.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    public static Music Instance;

    public AudioClip[] BackgroundAudioClips;

    public float FadeTime = 5f;
    public float MaxVolume = 0.2f;

    public float PauseTime;

    public AudioSource BackgroundAudioSource;

    bool _MusicPaused;
    int _CurrentTrack;
    float _PauseTimePassed;
    bool _Off;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _Off = false;

        Profile.MusicChangedEvent += MusicChangedHandler;

        // Applies the current setting at start, since the event only reports later changes.
        MusicChangedHandler(Profile.Music);
    }

    void MusicChangedHandler(bool value)
    {
        _Off = !value;

        if (_Off)
            BackgroundAudioSource.Stop();
        else
            _PauseTimePassed = PauseTime;
    }

    public void Update()
    {
        // Profile.Music is checked too, so Pause(false) cannot bring back music the player has
        // turned off.
        if (_Off || !Profile.Music)
            return;

        if (!BackgroundAudioSource.isPlaying)
        {
            if (_MusicPaused)
            {
                _PauseTimePassed += Time.deltaTime;

                if (_PauseTimePassed > PauseTime)
                {
                    _PauseTimePassed = 0;
                    _MusicPaused = false;

                    _CurrentTrack++;
                    // Wraps around the clip list; each new track starts at volume 0 so the fade-in
                    // below applies.
                    _CurrentTrack = _CurrentTrack % BackgroundAudioClips.Length;

                    BackgroundAudioSource.clip = BackgroundAudioClips[_CurrentTrack];
                    BackgroundAudioSource.volume = 0;
                    BackgroundAudioSource.Play();
                }
            }
            else
            {
                _MusicPaused = true;
            }
        }
        else
        {
            // Fades in over the first FadeTime seconds, e.g. MaxVolume 0.2 and FadeTime 5 give 0.1
            // at 2.5 s, fades out over the last FadeTime seconds, and holds MaxVolume in between.
            if (BackgroundAudioSource.time <= FadeTime)
                BackgroundAudioSource.volume = MaxVolume * BackgroundAudioSource.time / FadeTime;
            else if (BackgroundAudioSource.time >= BackgroundAudioSource.clip.length - FadeTime)
                BackgroundAudioSource.volume = MaxVolume * (BackgroundAudioSource.clip.length - BackgroundAudioSource.time) / FadeTime;
            else if (BackgroundAudioSource.volume != MaxVolume)
                BackgroundAudioSource.volume = MaxVolume;
        }
    }

    public void Pause(bool value)
    {
        _Off = value;

        if (value)
            BackgroundAudioSource.Pause();
        else
            BackgroundAudioSource.UnPause();
    }
}
