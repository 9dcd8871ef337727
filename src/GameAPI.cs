/*
 * Scene singleton: Awake registers Instance and turns on multitouch only when zoom is used, and
 * Start restores the subscription and shows the lobby dialog. PlayVideo plays a streaming-assets
 * video while it blocks the UI and pauses music, and VideoEndReached undoes all of that.
 * SpawnAward places award prefabs under a parent. LoadHog initialises the rules and saves the
 * profile, then one frame later loads the game-loader scene through CleanupLoader.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Video;

public class GameAPI : MonoBehaviour
{
	private void Awake()
	{
		GameAPI.Instance = this;
		Input.multiTouchEnabled = HogRules.UseZoom;
	}

	private void OnDestroy()
	{
		this.Canvas = null;
		GameAPI.Instance = null;
	}

	private void Start()
	{
		BillingManager.Instance.RestoreSubscription();
		LobbyDialog.Instance.Show();
	}

	/// <summary>
	/// parameters[1] is the file name without the extension. The file-exists check runs only in the
	/// editor.
	/// </summary>
	private IEnumerator PlayVideo(string[] parameters)
	{
		if (Globals.NoVideo)
		{
			yield break;
		}
		string path = Path.Combine(Application.streamingAssetsPath, parameters[1] + ".mp4");
		if (Application.isEditor && !File.Exists(path))
		{
			Debug.LogError("Video not found: " + parameters[1]);
			this.Video.enabled = false;
			yield break;
		}
		UIManager.Instance.Block(false);
		Music.Instance.Pause(true);
		this.Video.enabled = true;
		this.Video.source = VideoSource.Url;
		this.Video.url = path;
		this.Video.Prepare();
		// Play starts and the end handler is attached only after preparation has finished.
		while (!this.Video.isPrepared)
		{
			yield return null;
		}
		// VideoEndReached removes this handler again, so each play leaves at most one
		// subscription.
		this.Video.loopPointReached += this.VideoEndReached;
		this.Video.Play();
		yield break;
	}

	private void VideoEndReached(VideoPlayer vp)
	{
		this.Video.loopPointReached -= this.VideoEndReached;
		UIManager.Instance.Unblock();
		Music.Instance.Pause(false);
		this.Video.Stop();
		this.Video.clip = null;
		this.Video.enabled = false;
	}

	public UIAward SpawnAward(Vector3 localPosition, Transform parentTransform)
	{
		// The prefab is created without a parent and then parented with worldPositionStays true.
		// The localPosition set first therefore becomes its world position, not a position
		// relative to parentTransform. SetAsLastSibling makes it draw above its siblings.
		UIAward award = UnityEngine.Object.Instantiate<GameObject>(this.UIAwardPrefab).GetComponent<UIAward>();
		award.transform.localPosition = localPosition;
		award.transform.localScale = Vector3.one;
		award.transform.SetParent(parentTransform, true);
		award.transform.SetAsLastSibling();
		return award;
	}

	public void LoadHog()
	{
		HogRules.Initialize();
		Profile.Save(false);
		base.StartCoroutine(this.LoadHogCoroutine());
	}

	/// <summary>
	/// The first yield puts the scene load one frame after LoadHog's save.
	/// </summary>
	private IEnumerator LoadHogCoroutine()
	{
		yield return null;
		CleanupLoader.LoadScene(SceneName.GameLoader, false, false, false);
		yield break;
	}

	public static GameAPI Instance;

	public Canvas Canvas;

	public VideoPlayer Video;

	public GameObject UIAwardPrefab;

	private float _Time;
}
