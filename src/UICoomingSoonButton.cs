/*
 * Locks or unlocks the button once at Start; it is enabled only when the player's level has
 * reached the last index of the level list, for example 19 or more with 20 levels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICoomingSoonButton : MonoBehaviour
{
	public Button Btn;
	public Image Icon;
	public Sprite DisabledIcon;
	public GameObject Lock;
	public TextMeshProUGUI Caption;
	
	void Start ()
	{
		bool enabled = Profile.Data.Level >= Profile.Data.Levels.Count - 1;	
		
		Btn.interactable = enabled;

		if (enabled == false)
		{
			Icon.sprite = DisabledIcon;
			Lock.SetActive(true);
			Caption.gameObject.SetActive(false);
		}
		else
		{
			Lock.SetActive(false);
			Caption.gameObject.SetActive(true);
		}
	}

	public void OnClick()
	{
		Sound.Play(SoundName.Click);
		CoomingSoonDialog.Instance.Show();
	}
}
