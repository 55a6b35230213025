/*
 * Shows a level's description in a dialog, with a cost button and its amount when the level has a
 * cost, or the default button when it does not, and keeps an unlock callback that
 * OnTapUnlockButton runs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EventDetailDialog : DialogBehaviour
{
	[SerializeField]
	private Text labelDescription;

	[SerializeField]
	private Text labelCost;

	[SerializeField]
	private GameObject defaultButton;

	[SerializeField]
	private GameObject costButton;

	private Action onUnlockCallback;

	public void Show(LevelData data, Action onUnlockCallback, Action onDismissCallback)
	{
		// Removing before adding keeps the same delegate from being subscribed twice when Show
		// runs again.
		this.onUnlockCallback -= onUnlockCallback;
		this.onUnlockCallback += onUnlockCallback;
		this.Invalidate(data);
		// ClearCallback is chained after the dismiss callback so a dismissed dialog no longer
		// holds the unlock callback.
		this.Show((Action)Delegate.Combine(onDismissCallback, new Action(this.ClearCallback)));
	}

	public void OnTapUnlockButton()
	{
		if (this.onUnlockCallback != null)
		{
			this.onUnlockCallback();
		}
	}

	private void ClearCallback()
	{
		this.onUnlockCallback = null;
	}

	private void Invalidate(LevelData data)
	{
		this.labelDescription.text = data.description;
		this.defaultButton.SetActive(data.cost <= 0);
		this.costButton.SetActive(data.cost > 0);
		if (data.cost > 0)
		{
			this.labelCost.text = data.cost.ToString();
		}
	}
}
