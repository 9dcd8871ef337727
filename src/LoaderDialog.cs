/*
 * Keeps a static reference to a plain dialog that starts hidden. Awake registers the instance
 * before base setup and then hides it, and OnDestroy clears the reference.
 */
using UnityEngine;

public class LoaderDialog : Dialog
{
	#region Unity Inspector



	#endregion

	#region Private Members

	private static LoaderDialog _Instance;

	#endregion

	#region Public Members

	public static LoaderDialog Instance
	{
		get { return _Instance; }
	}

	#endregion

	#region Unity Methods

	protected override void Awake()
	{
		_Instance = this;

		base.Awake();

		Hide();
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	#endregion

	#region Protected Methods

	#endregion

	

	#region Private Methods

	#endregion

	#region Public Methods

	#endregion
}
