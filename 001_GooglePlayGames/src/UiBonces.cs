/*
 * Makes the object pulse while enabled: it tweens local scale from BounceAmount back to 1,1,1 over
 * Duration after StartDelay, and each completion starts the tween again. Disabling resets the
 * scale and cancels the object's tweens.
 */
using UnityEngine;

public class UiBonces : MonoBehaviour {

    public int LoopCount = 0;

    public float StartDelay = 1;
    public float Duration = 1;
    public Vector3 BounceAmount = new Vector3(1, 1.2f, 1);
    Vector3 defaultScale = new Vector3(1, 1, 1);

    public LeanTweenType Type;

    public void OnEnable()
    {
        InfoBouncing();
    }

    public void OnDisable()
    {
        gameObject.transform.localScale = defaultScale;
        LeanTween.cancel(gameObject);
    }

    void InfoBouncing()
    {
        LeanTween.value(gameObject, InfoBouncingUpdate, BounceAmount, defaultScale, Duration).setDelay(StartDelay).setEase(Type).setLoopCount(LoopCount).onComplete += () =>
        {
            InfoBouncing();
        };
    }

    void InfoBouncingUpdate(Vector3 value)
    {
        gameObject.transform.localScale = value;
    }
}
