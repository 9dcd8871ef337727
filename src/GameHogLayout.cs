/*
 * Switches the HOG layout between word, icon and pair modes. Setup turns on the panel for the
 * chosen mode and points Items at that mode's item controls, or at null for pairs. It shows and
 * initializes the progress bar for word and icon modes and hides it for pairs. The inherited timer
 * is shown only when requested.
 */
using System;
using UnityEngine;
using TMPro;

public class GameHogLayout : GameCommonLayout
{
	[HideInInspector]
	public UIItemControl[] Items;

	public GameObject WordPanel;
	public UIItemControl[] WordItems;

	public GameObject IconPanel;
	public UIItemControl[] IconItems;

	public SimpleAnimationComponent Anim;
	public WorldController Controller;

	public GameObject PairPanel;
	public TextMeshProUGUI PairDescription;
	public TextMeshProUGUI PairRemainingCaption;
	public TextMeshProUGUI PairRemaining;

	public SmoothProgressBarComponent Progress;


	/// <summary>
	/// A game type with no case here, such as Differences, leaves the panels, Items and Progress as
	/// they were; only the timer visibility changes.
	/// </summary>
	public void Setup(LocationGameType gameType, bool timer)
	{
		switch (gameType)
		{
			case LocationGameType.Words:
			case LocationGameType.WordsShuffle:
				{
					WordPanel.SetActive(true);
					IconPanel.SetActive(false);
					PairPanel.SetActive(false);

					Items = WordItems;
                    Progress.gameObject.SetActive(true);
                    Progress.Initialize();

					break;
				}
			case LocationGameType.Icons:
				{
					WordPanel.SetActive(false);
					IconPanel.SetActive(true);
					PairPanel.SetActive(false);

					Items = IconItems;
					Progress.gameObject.SetActive(true);
                    Progress.Initialize();

					break;
				}
			case LocationGameType.Pairs:
				{
					WordPanel.SetActive(false);
					IconPanel.SetActive(false);
					PairPanel.SetActive(true);

					// Pairs mode has no item list, so anything that reads Items after this must
					// handle null.
					Items = null;
					Progress.gameObject.SetActive(false);

					break;
				}
		}

		Timer.gameObject.SetActive(timer);
	}
}
