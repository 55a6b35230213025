/*
 * Draws a normal level node with its two-digit id, team portrait and stars, and a CanvasGroup
 * overlay that both dims the node and catches taps while it is locked. Unlocking clears the
 * overlay at once, or fades it out over 1s while a glow flashes and the active effect fades in
 * over 1.6s, and only then re-enables taps and fires the callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelProgressNode : PlayerProgressNode
{
	private const float UNLOCK_FORWARD_DURATION = 1f;

	private const float UNLOCK_DOWNWARD_DURATION = 0.6f;

	[SerializeField]
	private CanvasGroup lockedOverlay;

	[SerializeField]
	private Image topGlowEffect;

	[SerializeField]
	private List<GameObject> stars;

	[SerializeField]
	private Image portrait;

	[SerializeField]
	private Text idLabel;

	public override void Invalidate(LevelData data, int rating = 0)
	{
		// "D2" pads to two digits, so 7 becomes "07".
		this.idLabel.text = data.localId.ToString("D2");
		if (data != null && data.teamData != null)
		{
			this.portrait.sprite = data.teamData.TeamPreview;
		}
		for (int i = 0; i < this.stars.Count; i++)
		{
			this.stars[i].SetActive(i < rating);
		}
	}

	public override void Lock()
	{
		this.lockedOverlay.alpha = 1f;
		this.DisableInteraction();
	}

	public override void Unlock(bool isInstant, Action onCompleteCallback)
	{
		if (isInstant)
		{
			base.MarkAsActive(true);
			this.lockedOverlay.alpha = 0f;
			this.EnableInteraction();
			if (onCompleteCallback != null)
			{
				onCompleteCallback();
			}
		}
		else
		{
			GameAudio.Instance.Play(SFX.StoryEventUnlocked, 0.8f, "InGame", false);
			Color color = this.activeEffect.color;
			color.a = 0f;
			this.activeEffect.color = color;
			Color color2 = this.topGlowEffect.color;
			color2.a = 0f;
			this.topGlowEffect.color = color2;
			// Chaining EnableInteraction keeps taps blocked until the full 1.6s (forward plus
			// downward) has passed; a null callback leaves just EnableInteraction.
			LeanTween.alpha(this.activeEffect.rectTransform, 1f, 1.6f).setOnComplete(onCompleteCallback + new Action(this.EnableInteraction));
			LeanTween.alpha(this.topGlowEffect.rectTransform, 1f, 1f).setEase(LeanTweenType.easeInExpo);
			LeanTween.value(base.gameObject, 1f, 0f, 1f).setOnUpdate(delegate(float val)
			{
				this.lockedOverlay.alpha = val;
			});
			LeanTween.alpha(this.topGlowEffect.rectTransform, 0f, 0.6f).setDelay(1f);
		}
	}

	private void DisableInteraction()
	{
		this.lockedOverlay.blocksRaycasts = true;
	}

	private void EnableInteraction()
	{
		this.lockedOverlay.blocksRaycasts = false;
	}
}
