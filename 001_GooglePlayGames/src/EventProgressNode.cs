/*
 * Draws an event node on the progress path, where a locked image and an unlocked image are
 * crossfaded by alpha, either at once or through a short animated sequence with a glow flash and a
 * sound. Invalidate picks the state from the rating, and the animated unlock reports completion
 * through a delayed call once every fade has finished.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EventProgressNode : PlayerProgressNode
{
	public const float REVEAL_INTERVAL = 0.5f;

	private const float UNLOCK_FORWARD_DURATION = 0.4f;

	private const float UNLOCK_DOWNWARD_DURATION = 0.3f;

	[SerializeField]
	private Image lockedState;

	[SerializeField]
	private Image unlockedState;

	[SerializeField]
	private Image topGlowEffect;

	public override void Invalidate(LevelData data, int rating = 0)
	{
		// A rating of zero or less means the event has not been cleared yet.
		if (rating <= 0)
		{
			this.Lock();
		}
		else
		{
			this.Unlock(true, null);
		}
	}

	public override void Lock()
	{
		if (this.lockedState != null)
		{
			Color color = this.lockedState.color;
			color.a = 1f;
			this.lockedState.color = color;
		}
		if (this.unlockedState != null)
		{
			Color color2 = this.unlockedState.color;
			color2.a = 0f;
			this.unlockedState.color = color2;
		}
	}

	public override void Unlock(bool isInstant, Action onCompleteCallback)
	{
		if (isInstant)
		{
			if (this.lockedState != null)
			{
				Color color = this.lockedState.color;
				color.a = 0f;
				this.lockedState.color = color;
			}
			if (this.unlockedState != null)
			{
				Color color2 = this.unlockedState.color;
				color2.a = 1f;
				this.unlockedState.color = color2;
			}
			if (onCompleteCallback != null)
			{
				onCompleteCallback();
			}
		}
		else
		{
			GameAudio.Instance.Play(SFX.PathNodeBlink, 0.4f, "InGame", false);
			if (this.topGlowEffect != null)
			{
				Color color3 = this.topGlowEffect.color;
				color3.a = 0f;
				this.topGlowEffect.color = color3;
				// The glow brightens over 0.4s, then the next tween fades it out over 0.3s
				// starting when the first one ends.
				LeanTween.alpha(this.topGlowEffect.rectTransform, 1f, 0.4f).setEase(LeanTweenType.easeInExpo);
				LeanTween.alpha(this.topGlowEffect.rectTransform, 0f, 0.3f).setDelay(0.4f);
			}
			if (this.lockedState != null)
			{
				Color color4 = this.lockedState.color;
				color4.a = 1f;
				this.lockedState.color = color4;
				LeanTween.alpha(this.lockedState.rectTransform, 0f, 0.4f);
			}
			if (this.unlockedState != null)
			{
				Color color5 = this.unlockedState.color;
				color5.a = 0f;
				this.unlockedState.color = color5;
				// The unlocked image waits for the locked image to finish fading (0.4s) before
				// fading in over 0.3s.
				LeanTween.alpha(this.unlockedState.rectTransform, 1f, 0.3f).setDelay(0.4f);
			}
			if (onCompleteCallback != null)
			{
				// Fires at 0.7s, when the last fade ends.
				LeanTween.delayedCall(UNLOCK_FORWARD_DURATION + UNLOCK_DOWNWARD_DURATION, onCompleteCallback);
			}
		}
	}

	private void Update()
	{
		// Pressing U replays the animated unlock.
		if (Input.GetKeyDown(KeyCode.U))
		{
			this.Unlock(false, null);
		}
	}
}
