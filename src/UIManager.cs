/*
 * Blocks UI input with a nesting counter. Each Block disables the raycaster and may show a loader,
 * and input returns only after Unblock has been called the same number of times.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	public static UIManager Instance;
	public GraphicRaycaster Raycaster;
	
	private int _BlockCounter;
	/// <summary>
	/// Remembers that some Block asked for the loader, so the final Unblock hides it even if that
	/// Block was not the first.
	/// </summary>
	private bool _ShowLoader;

	void Awake ()
	{
		if (Instance != null) {
			Debug.LogError("UIManager::Instance already created");
		}
		
		Instance = this;
	}
	
	void OnDestroy ()
	{
		Instance = null;
	}

	public void Block (bool showLoader = false)
	{
		_BlockCounter++;
		Raycaster.enabled = false;

		if (showLoader && LoaderDialog.Instance != null) {
			_ShowLoader = true;
			LoaderDialog.Instance.Show();
		}
	}

	public void Unblock ()
	{
		_BlockCounter--;
		
		// An extra Unblock is logged and the counter is clamped to zero, so it cannot go negative
		// and delay a later unblock.
		if (_BlockCounter < 0) {
			Debug.LogWarning("Unblock() does not match Block()");
			_BlockCounter = 0;
		}

		if (_BlockCounter == 0) {
			Raycaster.enabled = true;
		
			if (_ShowLoader && LoaderDialog.Instance != null) {
				_ShowLoader = false;
				LoaderDialog.Instance.Hide();
			}
		}
	}

	public bool Blocked {
		get {
			return _BlockCounter > 0;
		}
	}
}
