using UnityEngine;

/// <summary>
/// The shop panel of the TopDialog.
/// </summary>
public class ShopPanel : TopDialogPanel
{
	public RectTransform RT;

	private static ShopPanel _Instance;

	public static ShopPanel Instance
	{
		get { return _Instance; }
	}

	protected override void Awake()
	{
		_Instance = this;
		base.Awake();
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// Centres the panel on the screen, for screens where the bar above it is cut down.
	/// </summary>
	public void MakeCenterAligned()
	{
		RT.anchorMin = RT.anchorMax = RT.pivot = new Vector2(0.5f, 0.5f);
		RT.anchoredPosition = Vector2.zero;
	}
}
