// Stand-in for LeanTween (LeanTween plugin): starts tweens; its hidden object's Update advances them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts tweens on objects. The first tween creates a hidden object "~LeanTween" that is kept
/// across level loads and advances every tween each frame; if that object was destroyed (as by
/// Engine.Reset) the old tweens are dropped and it is made again.
/// </summary>
public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTween runner;

    /// <summary>
    /// Moves the object's world position to to.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = tr.position, e => tr.position = Lerp(from, to, e));
    }

    /// <summary>
    /// Moves the object's world position to to in x and y, keeping its z.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
    {
        return move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time);
    }

    /// <summary>
    /// Moves the rect's anchored position to to.
    /// </summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Add(rectTrans.gameObject, time, () => from = rectTrans.anchoredPosition3D,
            e => rectTrans.anchoredPosition3D = Lerp(from, to, e));
    }

    /// <summary>
    /// Scales the object's local scale to to.
    /// </summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = tr.localScale, e => tr.localScale = Lerp(from, to, e));
    }

    /// <summary>
    /// Scales the rect's local scale to to.
    /// </summary>
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    /// <summary>
    /// Fades the alpha of the UI graphic (Image, Text) on the rect to to.
    /// </summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic graphic = rectTrans.GetComponent<Graphic>();
        float from = 0f;
        return Add(rectTrans.gameObject, time, () =>
        {
            if (graphic != null)
            {
                from = graphic.color.a;
            }
        }, e =>
        {
            if (graphic != null)
            {
                Color c = graphic.color;
                c.a = Lerp(from, to, e);
                graphic.color = c;
            }
        });
    }

    /// <summary>
    /// Changes the colour of the Text on the rect to to.
    /// </summary>
    public static LTDescr textColor(RectTransform rectTrans, Color to, float time)
    {
        Text text = rectTrans.GetComponent<Text>();
        Color from = to;
        return Add(rectTrans.gameObject, time, () => from = text.color, e => text.color = e == 1f ? to : from + (to - from) * e);
    }

    /// <summary>
    /// Turns the object add degrees about its own axis.
    /// </summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Transform tr = gameObject.transform;
        Quaternion from = Quaternion.identity;
        return Add(gameObject, time, () => from = tr.rotation, e => tr.rotation = from * Quaternion.AngleAxis(add * e, axis));
    }

    /// <summary>
    /// Tweens a float from from to to; setOnUpdate receives each value.
    /// </summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, null, e =>
        {
            if (d.onUpdateFloat != null)
            {
                d.onUpdateFloat(Lerp(from, to, e));
            }
        });
        return d;
    }

    /// <summary>
    /// Tweens a float from from to to, passing each value to callOnUpdate.
    /// </summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    /// <summary>
    /// Tweens a Vector2 from from to to; setOnUpdate receives each value.
    /// </summary>
    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, null, e =>
        {
            if (d.onUpdateVector2 != null)
            {
                d.onUpdateVector2(e == 1f ? to : from + (to - from) * e);
            }
        });
        return d;
    }

    /// <summary>
    /// Tweens a Vector3 from from to to, passing each value to callOnUpdate.
    /// </summary>
    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, time, null, e => callOnUpdate(Lerp(from, to, e)));
    }

    /// <summary>
    /// Calls callback after delayTime seconds (its onComplete).
    /// </summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null, null).setOnComplete(callback);
    }

    /// <summary>
    /// Stops every tween on the object without calling their onComplete.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (ReferenceEquals(d.Target, gameObject))
            {
                d.cancel();
            }
        }
    }

    /// <summary>
    /// Takes a cancelled or finished tween out of the running list.
    /// </summary>
    internal static void Remove(LTDescr d)
    {
        tweens.Remove(d);
    }

    /// <summary>
    /// Registers a tween, first making the hidden updater object if there is none.
    /// </summary>
    private static LTDescr Add(GameObject target, float time, Action start, Action<float> apply)
    {
        if (runner == null)
        {
            tweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr(target, time, start, apply);
        tweens.Add(d);
        return d;
    }

    /// <summary>
    /// Advances the tweens running at the start of this frame; ones started now wait a frame.
    /// </summary>
    private void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!d.removed)
            {
                d.Advance();
            }
        }
    }

    private static float Lerp(float from, float to, float e)
    {
        return e == 1f ? to : from + (to - from) * e;
    }

    private static Vector3 Lerp(Vector3 from, Vector3 to, float e)
    {
        return e == 1f ? to : from + (to - from) * e;
    }
}
