/*
 * Runs a spot-the-difference mini-game: two world views are shown side by side through cameras
 * that split the screen in half, with a controller for each view and each synced to the other.
 * Show lays out the UI, sets up cameras and controllers, and has HogScene generate items, whose
 * count becomes the remaining total. Pick and miss events from both worlds are subscribed in Play
 * and ContinueGame and dropped in Loose. Each pick lowers the count and advances progress, and the
 * last one starts the win sequence. Pause only toggles the controllers.
 */
using UnityEngine;

public class GameDifferencesDialog: GameDialog
{
	[Header("Content")]
	public SimpleAnimationComponent Anim;
	public WorldController Controller;
	public WorldController Controller2;
	public TMPro.TextMeshProUGUI Difference;
	public TMPro.TextMeshProUGUI Remaining;
	[Header("UI")]
	public GameCommonLayout Layout;
	public UICooldownButton HintButton;
	public UICooldownButton HintButton_iPad;
	public UICooldownButton CompassButton;
	public UICooldownButton CompassButton_iPad;
	public UICompass Compass;

	static GameDifferencesDialog _Instance;
	public static GameDifferencesDialog Instance
	{
		get
		{
			return _Instance;
		}
	}
	Camera _WorldCamera2;
	int _Remaining;

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;
		Difference.text = Localization.Get(StringName.Difference);
	}

	void OnDestroy()
	{
		_Instance = null;
	}

	public override void Show()
	{
		base.Show();
		// All four buttons start hidden, and the common layout then gets the hint button chosen by
		// screen shape.
		HintButton.gameObject.SetActive(false);
		HintButton_iPad.gameObject.SetActive(false);
		CompassButton.gameObject.SetActive(false);
		CompassButton_iPad.gameObject.SetActive(false);

		SetGameCommonLayout(Layout);
		SetGameCommonLayoutHintButton(Globals.WideScreen ? HintButton : HintButton_iPad);
		Compass.gameObject.SetActive(false);
		// Multi-touch is enabled only when the rules allow zoom.
		Input.multiTouchEnabled = HogRules.UseZoom;
		SetupCameras();
		SetupControllers();
		SetupHogScene();
		// Set after SetupHogScene, because _Remaining comes from the generated item count.
		Remaining.text = _Remaining.ToString();
	}

	void SetupCameras()
	{
		// The second camera copies the first camera's rect, so both share y and height; one covers
		// the left half and the other starts at x 0.5.
		var rect1 = LocationAPI.Instance.CameraWorld.rect;
		rect1.width = 0.5f;
		LocationAPI.Instance.CameraWorld.rect = rect1;
		LocationAPI.Instance.CameraWorld2.gameObject.SetActive(true);
		rect1.x = 0.5f;
		LocationAPI.Instance.CameraWorld2.rect = rect1;
	}

	void SetupControllers()
	{
		bool flashLight = GameOptions.LevelBaseConfig.Flashlight;
		Controller.Initialize(flashLight, HogScene.Instance.World);
		// Each controller is synced to the other so both views move together; Controller syncs
		// before Controller2 is initialized.
		Controller.Sync(Controller2);
		Controller2.Initialize(flashLight, HogScene.Instance.World2);
		Controller2.Sync(Controller);
	}

	void SetupHogScene()
	{
		HogScene.Instance.World.CameraWorld = LocationAPI.Instance.CameraWorld;
		HogScene.Instance.World2.CameraWorld = LocationAPI.Instance.CameraWorld2;
		HogScene.Instance.Generate();
		_Remaining = HogScene.Instance.TotalItems;
	}

	/// <summary>
	/// Subscribe and Unsubscribe must stay paired: a second Subscribe without Unsubscribe would run
	/// each handler twice per event.
	/// </summary>
	void Subscribe()
	{
		HogScene.Instance.World.ItemPickedEvent += ItemPickedHandler;
		HogScene.Instance.World2.ItemPickedEvent += ItemPickedHandler;
		HogScene.Instance.World.MissedEvent += MissedHandler;
		HogScene.Instance.World2.MissedEvent += MissedHandler;
	}

	void Unsubscribe()
	{
		HogScene.Instance.World.ItemPickedEvent -= ItemPickedHandler;
		HogScene.Instance.World2.ItemPickedEvent -= ItemPickedHandler;
		HogScene.Instance.World.MissedEvent -= MissedHandler;
		HogScene.Instance.World2.MissedEvent -= MissedHandler;
	}

	public override void PrePlay()
	{
		base.PrePlay();
		Anim.PlayForward();
	}

	public override void Play()
	{
		base.Play();
		Subscribe();
		Controller.Enabled = true;
		Controller2.Enabled = true;
	}

	protected override void Loose()
	{
		base.Loose();
		Controller.Enabled = false;
		Controller2.Enabled = false;
		Unsubscribe();
	}

	public override void ContinueGame()
	{
		base.ContinueGame();
		Subscribe();
		Controller.Enabled = true;
		Controller2.Enabled = true;
	}

	protected override void Pause(bool value)
	{
		base.Pause(value);
		// Both views stop taking input while paused and resume when the pause ends.
		Controller.Enabled = !value;
		Controller2.Enabled = !value;
	}

	void MissedHandler(Vector2 pos)
	{
		Miss(pos, true);
	}

	void ItemPickedHandler(HogGroup hogGroup, Vector2 pos)
	{
		Take(pos);
		HogScene.Instance.CollectUIItem(hogGroup.name);
		_Remaining--;
		Remaining.text = _Remaining.ToString();
		// With 8 items and 6 left, progress is 1 minus 6/8, which is 0.25.
		_Progress = 1.0f - (float)_Remaining / HogScene.Instance.TotalItems;
		if(_Remaining == 0)
		{
			BeforeWin();
			// Input stays blocked during WaitCoroutine's two-second delay and is released just
			// before Win.
			UIManager.Instance.Block();
			StartCoroutine(WaitCoroutine());
			Anim.PlayBackward();
		}
	}

	System.Collections.IEnumerator WaitCoroutine()
	{
		Compass.Hide();
		yield return new WaitForSeconds(2.0f);
		UIManager.Instance.Unblock();
		Win();
	}

	protected override void UseHint()
	{
		base.UseHint();
		var pos = HogScene.Instance.UseHint();
		// A zero position from HogScene is treated as no hint, so the camera does not zoom.
		if(pos != Vector3.zero)
		{
			Controller.ZoomOut(pos);
		}
	}

	protected override void UseCompass()
	{
		base.UseCompass();
		// The handler removes itself when the compass button's work ends, then hides the compass.
		Layout.CompassButton.WorkEndEvent += CompassWordEndHandler;
		Compass.Show(LocationAPI.Instance.CanvasRect);
	}

	void CompassWordEndHandler()
	{
		Layout.CompassButton.WorkEndEvent -= CompassWordEndHandler;
		Compass.Hide();
	}
}
