/*
 * Fills a level dialog with the team's name, portrait and earned stars, and keeps a play callback
 * that OnTapPlayButton runs until the dialog is dismissed, when ClearCallback drops it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelDetailDialog : DialogBehaviour
{
	[SerializeField]
	private Text labelName;

	[SerializeField]
	private List<GameObject> stars;

	[SerializeField]
	private Image portrait;

	private Action onPlayCallback;

	public void Show(LevelData data, int rating, Action onPlayCallback, Action onDismissCallback)
	{
		this.onPlayCallback -= onPlayCallback;
		this.onPlayCallback += onPlayCallback;
		this.Invalidate(data, rating);
		this.Show((Action)Delegate.Combine(onDismissCallback, new Action(this.ClearCallback)));
	}

	public void OnTapPlayButton()
	{
		if (this.onPlayCallback != null)
		{
			this.onPlayCallback();
		}
	}

	private void ClearCallback()
	{
		this.onPlayCallback = null;
	}

	private void Invalidate(LevelData data, int rating)
	{
		this.labelName.text = data.teamData.TeamName;
		this.portrait.sprite = data.teamData.TeamPreview;
		for (int i = 0; i < this.stars.Count; i++)
		{
			// Star i is shown only when i < rating, so with a rating of 2 the first two stars
			// show.
			this.stars[i].SetActive(i < rating);
		}
	}
}
