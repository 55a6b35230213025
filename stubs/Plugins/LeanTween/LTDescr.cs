// Stand-in for LeanTween's LTDescr (LeanTween plugin): one running tween and its settings.
using System;
using UnityEngine;

/// <summary>
/// One tween: after its delay it moves a value from where it is then to its end over time, eased,
/// looped as set, then calls onComplete.
/// </summary>
public class LTDescr
{
    /// <summary>
    /// Called once when the tween and all its loops have finished (not when cancelled).
    /// </summary>
    public Action onComplete;

    internal Action<float> onUpdateFloat;
    internal Action<Vector2> onUpdateVector2;
    internal bool removed;

    private readonly GameObject target;
    private readonly float time;
    private readonly Action start;
    private readonly Action<float> apply;
    private float delay;
    private float passed;
    private LeanTweenType ease = LeanTweenType.linear;
    private int loops;
    private bool pingPong;
    private bool backward;
    private bool ignoreTimeScale;
    private bool started;

    /// <summary>
    /// A tween on target (null for a plain delayed call) lasting time seconds. start reads the from
    /// value when the delay ends; apply sets the value for an eased ratio, 0 = from and 1 = to.
    /// </summary>
    internal LTDescr(GameObject target, float time, Action start, Action<float> apply)
    {
        this.target = target;
        this.time = time;
        this.start = start;
        this.apply = apply;
    }

    /// <summary>
    /// The object the tween works on, or null for a delayed call.
    /// </summary>
    internal GameObject Target
    {
        get { return target; }
    }

    /// <summary>
    /// Sets the ease curve.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>
    /// Waits this many seconds before starting.
    /// </summary>
    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>
    /// Plays the tween loopCount times from its start (0 plays once, below 0 forever).
    /// </summary>
    public LTDescr setLoopCount(int loopCount)
    {
        pingPong = false;
        loops = loopCount < 0 ? -1 : Math.Max(loopCount, 1) - 1;
        return this;
    }

    /// <summary>
    /// Goes to the end and back forever.
    /// </summary>
    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(0);
    }

    /// <summary>
    /// Goes to the end and back loops times (0 forever); it finishes where it started.
    /// </summary>
    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        this.loops = loops <= 0 ? -1 : loops * 2 - 1;
        return this;
    }

    /// <summary>
    /// When true, the tween runs on unscaled time, so it keeps going while Time.timeScale is 0.
    /// </summary>
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        ignoreTimeScale = useUnScaledTime;
        return this;
    }

    /// <summary>
    /// Replaces onComplete.
    /// </summary>
    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>
    /// Receives each new value of a float value tween.
    /// </summary>
    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    /// <summary>
    /// Receives each new value of a Vector2 value tween.
    /// </summary>
    public LTDescr setOnUpdate(Action<Vector2> onUpdate)
    {
        onUpdateVector2 = onUpdate;
        return this;
    }

    /// <summary>
    /// Stops the tween where it is; onComplete is not called.
    /// </summary>
    public LTDescr cancel()
    {
        removed = true;
        LeanTween.Remove(this);
        return this;
    }

    /// <summary>
    /// Advances the tween by one frame; drops it if its object was destroyed and calls onComplete
    /// after setting the final value when it ends.
    /// </summary>
    internal void Advance()
    {
        if (!ReferenceEquals(target, null) && target == null)
        {
            cancel();
            return;
        }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            dt = -delay;
        }
        if (!started)
        {
            started = true;
            if (start != null)
            {
                start();
            }
        }
        passed += dt;
        bool legDone = passed >= time;
        float ratio = legDone ? 1f : passed / time;
        if (backward)
        {
            ratio = 1f - ratio;
        }
        if (apply != null)
        {
            apply(legDone ? ratio : Ease(ratio));
        }
        if (!legDone)
        {
            return;
        }
        if (loops == 0)
        {
            cancel();
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        if (loops > 0)
        {
            loops--;
        }
        passed = 0f;
        if (pingPong)
        {
            backward = !backward;
        }
    }

    /// <summary>
    /// LeanTween's curve for the ratio t (0 to 1); back and spring overshoot 1.
    /// </summary>
    private float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                t -= 1f;
                return t * t * t + 1f;
            case LeanTweenType.easeInOutCubic:
                t *= 2f;
                if (t < 1f)
                {
                    return 0.5f * t * t * t;
                }
                t -= 2f;
                return 0.5f * (t * t * t + 2f);
            case LeanTweenType.easeInQuart:
                return t * t * t * t;
            case LeanTweenType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInExpo:
                return Mathf.Pow(2f, 10f * (t - 1f));
            case LeanTweenType.easeInBack:
                return t * t * (2.70158f * t - 1.70158f);
            case LeanTweenType.easeOutBack:
                t -= 1f;
                return t * t * (2.70158f * t + 1.70158f) + 1f;
            case LeanTweenType.easeSpring:
                return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (2.2f - 1.2f * t);
            default:
                return t;
        }
    }
}
