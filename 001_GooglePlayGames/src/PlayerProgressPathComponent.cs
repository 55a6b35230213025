/*
 * A single path segment made of an off image, an on image and a glow; Reveal switches it from off
 * to on, and Hide switches it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProgressPathComponent : MonoBehaviour {
	// constant variables

	private const float UNLOCK_FORWARD_DURATION = 0.38f;
	private const float UNLOCK_DOWNWARD_DURATION = 0.28f;

	[SerializeField] private Image off;
	[SerializeField] private Image on;
	[SerializeField] private Image topGlowEffect;

	// public instance methods

	public void Reveal(bool isInstant) {
		if (isInstant) {
			var c_off = off.color;
			c_off.a = 0;
			off.color = c_off;

			var c_on = on.color;
			c_on.a = 1;
			on.color = c_on;
		} else {
			GameAudio.Instance.Play (SFX.PathNodeBlink, UNLOCK_FORWARD_DURATION, "InGame", false);

			var c = topGlowEffect.color;
			c.a = 0;
			topGlowEffect.color = c;

			LeanTween.alpha (off.rectTransform, 0, UNLOCK_FORWARD_DURATION);
			// The on image fades in only after the 0.38 s fade-out, so a segment takes about 0.66
			// s; that is longer than the path's 0.4 s step, so neighbouring segments overlap.
			LeanTween.alpha (on.rectTransform, 1, UNLOCK_DOWNWARD_DURATION).setDelay (UNLOCK_FORWARD_DURATION);

			LeanTween.alpha (topGlowEffect.rectTransform, 1, UNLOCK_FORWARD_DURATION).setEase (LeanTweenType.easeInQuart);
			LeanTween.alpha (topGlowEffect.rectTransform, 0, UNLOCK_DOWNWARD_DURATION).setDelay (UNLOCK_FORWARD_DURATION);
		}
	}

	public void Hide() {
		// Hide leaves the glow's alpha unchanged.
		var c_off = off.color;
		c_off.a = 1;
		off.color = c_off;

		var c_on = on.color;
		c_on.a = 0;
		on.color = c_on;
	}
}
