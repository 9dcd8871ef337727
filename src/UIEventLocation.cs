/*
 * Marks an event location as completed or gray and labels it with its one-based index, so index 0
 * shows 1.
 */
using TMPro;
using UnityEngine;

public class UIEventLocation : MonoBehaviour 
{
	public RectTransform RT;
	public GameObject Check;
	public GameObject Gray;
	public TextMeshProUGUI Number;
	public TextMeshProUGUI Award;
	
	public void Setup(int index, bool completed)
	{
		Check.SetActive(completed);
		Gray.SetActive(!completed);
		
		Number.text = (index + 1).ToString();
	}
}
