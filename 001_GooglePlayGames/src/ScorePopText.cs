/*
 * Shows one integer and plays a pop on it with LeanTween. The text scales up, its color tweens
 * from white toward glowColor, and a glow image fades in. Awake hides the glow so it starts
 * invisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePopText : MonoBehaviour
{
    [SerializeField]
    private Image glowEffect;

    [SerializeField]
    private Text text;

    [SerializeField]
    private Color glowColor;

    [SerializeField]
    float animationDuration = 0.3f;

    private void Awake()
    {
        Color color = Color.white;
        color.a = 0;
        glowEffect.color = color;
    }

    public void UpdateScore(int score)
    {
        text.text = score.ToString();
    }

    public void DoPopEffect()
    {
        // The scale starts after a 0.1 s delay and eases in; the glow fade has no delay.
        LeanTween.scale(text.rectTransform, Vector3.one * 1.6f, animationDuration).setLoopPingPong(1).setDelay(0.1f).setEase(LeanTweenType.easeInSine);
        text.color = Color.white;
        LeanTween.textColor(text.rectTransform, glowColor, animationDuration).setLoopPingPong(1);

        // Resets the glow to transparent before the fade, so a repeated pop starts again from zero
        // alpha.
        Color color = Color.white;
        color.a = 0;
        glowEffect.color = color;
        LeanTween.alpha(glowEffect.rectTransform, 1f, animationDuration * 0.8f).setLoopPingPong(1).setDelay(0);
    }
}
