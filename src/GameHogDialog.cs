/*
 * Runs a hidden-object level screen. Show picks the wide or normal layout, hides the second world
 * camera, generates the scene, fills either the pair counter or the item slots, and stores the
 * center of the play area. PrePlay and Play start the intro animation, enable input and attach the
 * scene event handlers; Loose, ContinueGame and the win coroutine detach or reattach them, and a
 * flag stops a second attach. In pairs mode the first pick waits in _FirstItem for a matching or
 * missed second pick. Each correct take lowers _Remaining and moves the progress bar, and at zero
 * the layout animates back before Win.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GameHogDialog : GameDialog {

	public Camera CameraUI;
	public Camera CameraWorld;
	public GameHogLayout NormalScreenLayout;
	public GameHogLayout WideScreenLayout;
	public UICompass Compass;

	/// <summary>
	/// Set in Show; the other members that dereference it assume Show has already run.
	/// </summary>
	GameHogLayout _Layout;

	public GameHogLayout Layout { get { return _Layout; } }

	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy, so it is null once the dialog object is
	/// destroyed.
	/// </summary>
	public static GameHogDialog Instance;
	/// <summary>
	/// Guards the Subscribe/Unsubscribe pair: a repeated call in the same direction logs an error
	/// and does nothing.
	/// </summary>
	bool _Subsribed = false;
	/// <summary>
	/// First group of a pending pair pick in Pairs mode; null when no pick is waiting for its
	/// partner.
	/// </summary>
	HogGroup _FirstItem;
	/// <summary>
	/// Starts at the scene's TotalItems and is decremented once per correct take in RightAction.
	/// </summary>
	int _Remaining;
	Vector2 _ScreenCenter;

#region Common

	protected override void Awake() {
		base.Awake();
		Instance = this;
	}

	void OnDestroy() {
		Instance = null;
	}

	protected override void Update() {
		base.Update();
		// Editor-only shortcut: pressing Space wins the level at once.
		if (Application.isEditor) {
			if (Input.GetKeyDown(KeyCode.Space)) {
				HogScene.Instance.Win();
			}
		}
	}

	public override void Show() {
		base.Show();
		// The layout not chosen is deactivated so only one of the two is on screen.
		if (Globals.WideScreen) {
			_Layout = WideScreenLayout;
			NormalScreenLayout.gameObject.SetActive(false);
		} else {
			_Layout = NormalScreenLayout;
			WideScreenLayout.gameObject.SetActive(false);
		}
		SetGameCommonLayout(_Layout);
		LocationAPI.Instance.CameraWorld2.gameObject.SetActive(false);
		HogScene.Instance.World2.gameObject.SetActive(false);
		HogScene.Instance.World.CameraWorld = LocationAPI.Instance.CameraWorld;

		bool useFlashlight = GameOptions.LevelBaseConfig.Flashlight;
		_Layout.Controller.Initialize(useFlashlight, HogScene.Instance.World, false);
		HogScene.Instance.Generate();

		// Must be set before SetupPairs, which writes this count into the remaining label.
		_Remaining = HogScene.Instance.TotalItems;

		LevelBaseConfig config = GameOptions.LevelBaseConfig;
		_Layout.Setup(config.GameType, true);
		if (config.GameType == LocationGameType.Pairs) {
			SetupPairs();
		} else {
			SetupItems();
		}

		if (Globals.WideScreen) {
			// The camera size is scaled from a 16:9 baseline, e.g. a ScreenAspect of 2 gives coeff
			// = 1.778 / 2 ≈ 0.889, shrinking orthographicSize; at 16:9 coeff is 1.
			float coeff = 16f / 9f / Globals.ScreenAspect;
			CameraWorld.orthographicSize *= coeff;
		}

		// Stays hidden until UseCompass shows it.
		Compass.gameObject.SetActive(false);

		SetupScreenCenter();
	}

	void Subscribe() {
		if (_Subsribed) {
			Debug.LogError("Subscribed!");
			return;
		} else {
			_Subsribed = true;
		}

		LevelBaseConfig config = GameOptions.LevelBaseConfig;
		// Event handlers
		if (config.GameType == LocationGameType.Pairs) {
			HogScene.Instance.World.PairPickedEvent += new Action<HogGroup, Vector2>(PairPickedHandler);
		} else {
			HogScene.Instance.World.ItemPickedEvent += new Action<HogGroup, Vector2>(ItemPickedHandler);
		}
		HogScene.Instance.World.MissedEvent += new Action<Vector2>(MissedHandler);

		if (DataBase.MetagameConfig.HighlightItems) {
			_Layout.Controller.UpdateCameraEvent+=new Action<Vector3, float>(UpdateCameraHandler);
		}
	}

	void Unsubscribe() {
		if (!_Subsribed) {
			Debug.LogError("Not subscribed");
			return;
		} else {
			_Subsribed = false;
		}
		LevelBaseConfig config = GameOptions.LevelBaseConfig;
		if (config.GameType == LocationGameType.Pairs) {
			// Removing a freshly created delegate works because delegates for the same method and
			// target compare equal.
			HogScene.Instance.World.PairPickedEvent -= new Action<HogGroup, Vector2>(PairPickedHandler);
		} else {
			HogScene.Instance.World.ItemPickedEvent -= new Action<HogGroup, Vector2>(ItemPickedHandler);
		}
		HogScene.Instance.World.MissedEvent -= new Action<Vector2>(MissedHandler);		
		if (DataBase.MetagameConfig.HighlightItems) {
			_Layout.Controller.UpdateCameraEvent-=new Action<Vector3, float>(UpdateCameraHandler);
		}
	}

	public override void PrePlay() {
		base.PrePlay();
		_Layout.Anim.PlayForward(0);
		if (Globals.WideScreen) {
			// In wide screen the camera viewport animates together with the layout's forward
			// animation, using its length.
			AnimCameraForward();
		}
		
	}

	public override void Play() {
		base.Play();
		_Layout.Controller.Enabled = true;
		Subscribe();
		ShowTutorial();
	}

	protected override void Loose() {
		base.Loose();
		_Layout.Controller.Enabled = false;
		Unsubscribe();
	}

	public override void ContinueGame() {
		base.ContinueGame();
		Subscribe();
		_Layout.Controller.Enabled = true;
	}
	
	void ShowTutorial() {
		TutorialName tutorial = Profile.Data.Tutorial;
		switch(GameOptions.LevelIndex) {
		case 0:
			if (tutorial == TutorialName.FirstPlay ||
				tutorial == TutorialName.FirstItem ||
				tutorial == TutorialName.FirstPlayHint) {
				TutorialDialog.Instance.Show();
			}
			break;
		case 5:
			if (tutorial == TutorialName.Compass ||
				tutorial == TutorialName.CompassAbout) {
				TutorialDialog.Instance.Show();
			}
			break;
		case 30:
			if (tutorial == TutorialName.AnagramAbout ||
				tutorial == TutorialName.Anagram) {
				TutorialDialog.Instance.Show();
			}
			break;
		case 58:
			if (tutorial == TutorialName.LightAbout ||
				tutorial == TutorialName.Light) {
				TutorialDialog.Instance.Show();
			}
			break;
		}
	}

	void AnimCameraForward() {
		// from state
		float w = -_Layout.Controller.RT.offsetMax.x;
		float width = Globals.ScreenAspect * _Layout.Controller.OrthographicSizeMax;
		Rect camRect = CameraWorld.rect;
		float x = 1f - w /width;
		// The Vector4 converts implicitly to Vector2, keeping x as the rect width and y as the
		// orthographic size, the two values UpdateCamera reads.
		Vector2 from = new Vector4(camRect.width, CameraWorld.orthographicSize);
		Vector2 to = new Vector4(x, _Layout.Controller.OrthographicSizeMax);
		PlayCameraAnim(from, to, Vector2.zero, Vector2.zero, _Layout.Anim.LengthForward, false);
	}

	void AnimCameraBackward() {
		Rect curRect = CameraWorld.rect;
		Vector3 curPos = CameraWorld.transform.localPosition;
		Vector2 from = new Vector4(curRect.width, CameraWorld.orthographicSize);
		Vector2 camStart = new Vector2(curPos.x, curPos.y);

		float coeff = 16f / 9f / Globals.ScreenAspect;
		// Returns to full viewport width and the maximum size scaled by the same 16:9 coefficient
		// as in Show, with the camera moved back to the origin.
		Vector2 to = new Vector4(1, coeff * _Layout.Controller.OrthographicSizeMax);
		Vector2 camEnd = Vector2.zero;

		PlayCameraAnim(from, to, camStart, camEnd, _Layout.Anim.LengthBackward, true);
	}

	/// <summary>
	/// iTween calls UpdateCamera and UpdateCameraPos by name on this object each frame, so those
	/// method names must match the strings here.
	/// </summary>
	void PlayCameraAnim(Vector2 from, Vector2 to, Vector2 camStart, Vector2 camEnd, float time, bool updatePos) {
		iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", from, "to", to, "onupdatetarget", gameObject, 
				"onupdate", "UpdateCamera", "time", time, "easetype", iTween.EaseType.easeInOutSine));
		
		if (updatePos) {
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", camStart, "to", camEnd, "onupdatetarget", gameObject, 
				"onupdate", "UpdateCameraPos", "time", time, "easetype", iTween.EaseType.easeInOutSine));
		}
	}

	void UpdateCamera(Vector2 value) {
		Rect rect = CameraWorld.rect;
		rect.width = value.x;

		CameraWorld.rect = rect;
		CameraWorld.orthographicSize = value.y;
	}

	void UpdateCameraPos(Vector2 value) {
		Vector3 pos = CameraWorld.transform.localPosition;
		pos.x = value.x;
		pos.y = value.y;

		CameraWorld.transform.localPosition = pos;
	}

	void SetupCamera() {
		// Same viewport formula as AnimCameraForward, but applied at once to the LocationAPI
		// camera using its current size.
		float w = -_Layout.Controller.RT.offsetMax.x;
		float width = Globals.ScreenAspect * LocationAPI.Instance.CameraWorld.orthographicSize;
		Rect camRect = LocationAPI.Instance.CameraWorld.rect;
		camRect.width = 1f - w / width;
		LocationAPI.Instance.CameraWorld.rect = camRect;
	}
#endregion

#region Hint

	public void HintItem(string itemID) {
		Sound.Play(SoundName.Hint);
		HogScene.Instance.HintItem(itemID);		
	}

	protected override void UseHint() {
		base.UseHint();
		LevelBaseConfig config = GameOptions.LevelBaseConfig;
		Vector3 pos = Vector3.zero;
		// With a pair pick pending, the hint points at the other group of that pair instead of
		// asking the scene for one.
		if (config.GameType == LocationGameType.Pairs && _FirstItem != null) {
			HogGroupPair pair = HogScene.Instance.World.PairDictionary[_FirstItem.GroupID];
			if (pair.Group1 == _FirstItem) {
				pos = HogScene.Instance.World.SpawnHintEffect(pair.Group2.name);
			} else {
				pos = HogScene.Instance.World.SpawnHintEffect(pair.Group1.name);
			}
		} else {
			pos = HogScene.Instance.UseHint();
		}

		// A zero position is treated as no hint target, so the view is not moved.
		if (pos != Vector3.zero) {
			_Layout.Controller.ZoomOut(pos);
			_Layout.Controller.MoveFlashlight(pos);
		}
	}

	protected override void UseDecorder() {
		base.UseDecorder();
		// Each use adds one subscription, which DecoderWorkEndHandler removes when the decoder
		// ends.
		_Layout.DecoderButton.WorkEndEvent += new Action(DecoderWorkEndHandler);

		for (int i = 0; i < _Layout.WordItems.Length; i++) {
			_Layout.Items[i].ActivateDecoder();
		}
	}

	void DecoderWorkEndHandler() {
		_Layout.DecoderButton.WorkEndEvent -= new Action(DecoderWorkEndHandler);
		for (int i = 0; i < _Layout.WordItems.Length; i++) {
			_Layout.Items[i].DeactiveDecoder();
		}
	}

	protected override void UseLight() {
		base.UseLight();
		_Layout.LightButton.WorkEndEvent  += new Action(LightWorkEndHandler);
		// The flashlight grows and stops following input for the light's duration;
		// LightWorkEndHandler reverses both steps.
		_Layout.Controller.Flashlight.Grow();
		_Layout.Controller.FlashlightEnabled = false;
	}

	void LightWorkEndHandler() {
		_Layout.LightButton.WorkEndEvent  -= new Action(LightWorkEndHandler);
		_Layout.Controller.Flashlight.Shrink();
		_Layout.Controller.FlashlightEnabled = true;
	}

	protected override void UseCompass() {
		base.UseCompass();
		_Layout.CompassButton.WorkEndEvent += new Action(CompassWordEndHandler);
		Compass.Show(_Layout.Controller.RT);
	}

	void CompassWordEndHandler() {
		_Layout.CompassButton.WorkEndEvent  -= new Action(CompassWordEndHandler);
		Compass.Hide();
	}

	protected override void Pause(bool value) {
		base.Pause(value);
		// Input is disabled while paused and re-enabled on resume.
		_Layout.Controller.Enabled = !value;
	}
#endregion

#region Item Pair

	void SetupPairs() {
		_Layout.PairDescription.text = Localization.Get(StringName.PairsDescription);
		_Layout.PairRemainingCaption.text = Localization.Get(StringName.RemainingCaption);
		_Layout.PairRemaining.text = _Remaining.ToString();
		HogScene.Instance.World.PairsMode = true;
	}

	void SetupItems() {
		LevelBaseConfig config = GameOptions.LevelBaseConfig;
		List<ItemWorldPair> items = HogScene.Instance.UIItems;
		// With more items than slots, an error is logged and no slot is set up.
		if (items.Count > _Layout.Items.Length) {
			Debug.LogError("Too many items");
			return;
		}
		for (int i = 0; i < items.Count; i++) {
			_Layout.Items[i].gameObject.SetActive(true);
			switch(config.GameType) {
			case LocationGameType.Words:
				_Layout.Items[i].Caption.enabled = true;
				break;
			case LocationGameType.WordsShuffle:
				_Layout.Items[i].Caption.enabled = true;
				_Layout.Items[i].SetShuffle(true, config.ShuffleCount);
				break;
			case LocationGameType.Icons:				
				_Layout.Items[i].IconMode = true;

				float angle = 0f;
				// Icon rotation comes from config; icon types not listed keep an angle of 0.
				switch(config.IconsType) {
				case HogIconsType.Rotate90:
					angle = 90f;
					break;
				case HogIconsType.Rotate180:
					angle = 180f;
					break;					
				case HogIconsType.Rotate270:
					angle = 270f;
					break;
				case HogIconsType.RandomRotation:
					angle = UnityEngine.Random.Range(0f, 360f);
					break;
				}
				_Layout.Items[i].transform.localEulerAngles = new Vector3(0f, 0f, angle);
				break;
			}
			_Layout.Items[i].Set(items[i].ID, items[i].PairID, true);
			// Plain assignment replaces any earlier handler on the slot rather than adding
			// another.
			_Layout.Items[i].AnimEndedEvent = new Action(UIItemAnimEndedHander);
		}
		// Slots beyond the item count are hidden.
		for (int i = items.Count; i < _Layout.Items.Length; i++) {
			_Layout.Items[i].gameObject.SetActive(false);
		}
	}

	void UpdateCameraHandler(Vector3 pos, float orthographicSize) {
		UpdateUIItems();
	}

	void UpdateUIItems() {
		if (!DataBase.MetagameConfig.HighlightItems) {
			return;
		}

		for (int i = 0; i < _Layout.Items.Length; i++) {
			// Skips empty and inactive slots, since only shown items are checked for visibility in
			// the world.
			if (_Layout.Items[i].ID != null && _Layout.Items[i].gameObject.activeSelf) {
				bool visible = HogScene.Instance.World.IsVisibleObject(_Layout.Items[i].ID);
				_Layout.Items[i].SetVisibility(visible);
			}
		}
	}

	void UIItemAnimEndedHander() {
		UpdateUIItems();
	}

	void MissedHandler(Vector2 pos) {
		Miss(pos, true);
		// A miss also cancels a pending pair pick: the first group gets collision back and loses
		// its highlight.
		if (_FirstItem != null) {
			_FirstItem.EnableCollision = true;
			_FirstItem.ClearHighlight();
			_FirstItem = null;
		}
	}

	void PairPickedHandler(HogGroup hogGroup, Vector2 canvasPos) {
		if (_FirstItem == null) {
			// The held group is highlighted and its collision turned off while it waits for a
			// partner.
			_FirstItem = hogGroup;
			_FirstItem.HighlightItem();
			_FirstItem.EnableCollision = false;
		} else {
			// Groups match on GroupID; a mismatch is handled exactly like a miss, which also
			// releases the first pick.
			if (_FirstItem.GroupID == hogGroup.GroupID) {
				HogScene.Instance.CollectUIPair(_FirstItem.GroupID);
				_FirstItem.PlayPickAnimation();
				hogGroup.PlayPickAnimation();

				HogScene.Instance.World.SpawnTakeEffect(_FirstItem.Position);
				HogScene.Instance.World.SpawnTakeEffect(hogGroup.Position);
				_FirstItem = null;
				RightAction(hogGroup, canvasPos);
				// RightAction has already decremented _Remaining, so the label shows the new
				// count; one matched pair counts as one take.
				_Layout.PairRemaining.text = _Remaining.ToString();
			} else {
				MissedHandler(canvasPos);
			}
		}
	}

	void ItemPickedHandler(HogGroup hogGroup, Vector2 pos) {
		// Whatever CollectUIItem returns is put into each slot that showed the picked name; a null
		// result fills that slot with null values.
		ItemWorldPair hogItem = HogScene.Instance.CollectUIItem(hogGroup.name);
		for (int i = 0; i < _Layout.Items.Length; i++) {
			if (_Layout.Items[i].ID == hogGroup.name) {
				if (hogItem != null) {
					_Layout.Items[i].Add(hogItem.ID, hogItem.PairID);
				} else {
					_Layout.Items[i].Add(null, null);
				}
			}
		}
		RightAction(hogGroup, pos);
	}

	void RightAction(HogGroup hogGroup, Vector2 pos) {
		Take(pos);
		_Remaining--;
		// Progress is the fraction taken, e.g. TotalItems 10 and _Remaining 3 gives 0.7.
		_Progress = 1f - (float)_Remaining / (float)HogScene.Instance.TotalItems;
		_Layout.Progress.TargetValue = _Progress;
		if (_Remaining == 0) {
			BeforeWin();
			// The UI is blocked on the last take and unblocked by WaitCoroutine about two seconds
			// later.
			UIManager.Instance.Block(false);
			StartCoroutine(WaitCoroutine());
		}
	}

	System.Collections.IEnumerator WaitCoroutine() {
		// The first wait lets the take feedback play; the second lets the backward layout and
		// camera animations finish before handlers are removed and Win runs.
		yield return new WaitForSeconds(1f);
		_Layout.Anim.PlayBackward();
		Compass.Hide();
		if (Globals.WideScreen) {
			AnimCameraBackward();
		}

		yield return new WaitForSeconds(1f);	
		UIManager.Instance.Unblock();
		Unsubscribe();
		Win();
	}
#endregion

#region Util

	void SetupScreenCenter() {
		RectTransform rt = _Layout.Controller.RT;
		Vector3[] corners = new Vector3[4];
		rt.GetWorldCorners(corners);
		// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so the midpoint of
		// corners 0 and 2 is the rect's center in world space.
		_ScreenCenter = 0.5f * (corners[0] + corners[2]);
	}

	public Vector2 ScreenCenter { get { return _ScreenCenter; } }
#endregion
}
