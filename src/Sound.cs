/*
 * Plays sound effects, chosen by enum value, through one AudioSource. The static entry point does
 * nothing before Awake or after OnDestroy, and it honors the profile's sound setting whenever a
 * profile exists.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
	public static Sound Instance;
	public AudioClip[] Clips;
	private AudioSource _Source;

	void Awake ()
	{
		Instance = this;
		_Source = GetComponent<AudioSource>();

		// Clips are indexed by enum value, so the array needs one clip for each SoundName before
		// Count.
		if (Clips.Length != (int)SoundName.Count) {
			Debug.LogError("Wrong clip count: " + (int)SoundName.Count);
		}
	}

	void OnDestroy ()
	{
		Instance = null;
	}

	public static void Play (SoundName sound)
	{
		if (Instance != null) {
			Instance._Play(sound);
		}
	}

	/// <summary>
	/// Turns a streak count into an offset from Item1, so 1 plays Item1 and 3 plays Item1 plus 2.
	/// The count must be at least 1.
	/// </summary>
	public static void PlayItem (int straightItems)
	{
		Play((SoundName)((int)SoundName.Item1 + straightItems - 1));
	}

	void _Play (SoundName sound)
	{
		// When no profile instance exists, the sound plays regardless of any setting.
		if (Profile.Instance != null) {
			if (Profile.Sound) {
				_Source.PlayOneShot(Clips[(int)sound]);
			}
		} else {
			_Source.PlayOneShot(Clips[(int)sound]);
		}
	}
}
