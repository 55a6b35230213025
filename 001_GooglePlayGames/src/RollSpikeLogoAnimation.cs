/*
 * Animates a logo of two player images and four speedlines on a UI canvas. TransitionIn snaps each
 * element to its first anchor through Reset and then eases it to the zero position. TransitionOut
 * eases the elements toward 35% of the second anchors. Transition offsets them by device tilt.
 * isTransiting is raised by both tweening methods and lowered only when TransitionIn's
 * Speedline2_1 tween completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollSpikeLogoAnimation : MonoBehaviour
{
    public RectTransform Player1;
    public RectTransform Player2;

    public RectTransform Speedline1_1;
    public RectTransform Speedline1_2;

    public RectTransform Speedline2_1;
    public RectTransform Speedline2_2;

    public RectTransform Background;

    public float Player1TransistionTime = 1;
    public float Player2TransistionTime = 1.4f;
    public float Speedline1_1TransistionTime = 1.4f;
    public float Speedline2_1TransistionTime = 1.8f;
    public float Speedline1_2TransistionTime = 0.6f;
    public float Speedline2_2TransistionTime = 1;
    public bool isTransiting = true;

    float timer;
    private List<Vector2> PercentageList = new List<Vector2>();
    private List<Vector2> PreviousAcceration = new List<Vector2>();

    public RectTransform Player1Pos1;
    public RectTransform Player1Pos2;
    public RectTransform Player2Pos1;
    public RectTransform Player2Pos2;
    private Vector2 TargetPos1;
    private Vector2 TargetPos2;

    /// <summary>
    /// Last normalized tilt that was applied. It starts at (0,0), so the first call on a level
    /// device, which reads (0.5,0.5), passes the threshold.
    /// </summary>
    private Vector2 oldAcceration = new Vector2();
    void Start()
    {
        PercentageList.Add(Input.acceleration);
    }

    public void Transition()
    {
        float changeValue = 0;
        // Maps each accelerometer axis from -1..1 to 0..1, clamping outside that range: a level
        // reading of x=0 gives 0.5, and x=1.3 gives 1.
        Vector2 temp = new Vector2(Mathf.InverseLerp(-1.0f, 1.0f, Input.acceleration.x), Mathf.InverseLerp(-1.0f, 1.0f, Input.acceleration.y));
        changeValue = Vector2.Distance(oldAcceration, temp);

        // Changes of 0.005 or less in normalized tilt since the last applied one are ignored, so
        // sensor jitter does not shake the layout, while a slow tilt adds up.
        if (changeValue > 0.005f)
        {
            oldAcceration = temp;
            var x = temp.x;
            var y = temp.y;
            var dist1 = 20f;
            var dist2 = 14f;
            var speedLineDist = 15f;
            var speedLineDist2 = 5f;

            // Each offset lerps across a symmetric range, so 0.5 is centred: x=0.75 gives Player1
            // x = Lerp(-20,20,0.75) = 10. Player2 moves twice as far on y and in the opposite
            // direction. The second side's speedlines run against the tilt.
            Player1.anchoredPosition = new Vector2(Mathf.Lerp(-dist1, dist1, x), Mathf.Lerp(-dist2, dist2, y));
            Speedline1_1.anchoredPosition = new Vector2(Mathf.Lerp(-speedLineDist, speedLineDist, x), Mathf.Lerp(-speedLineDist, speedLineDist, y));
            Speedline1_2.anchoredPosition = new Vector2(Mathf.Lerp(-speedLineDist2, speedLineDist2, x), Mathf.Lerp(-speedLineDist2, speedLineDist2, y));
            Player2.anchoredPosition = new Vector2(Mathf.Lerp(-dist1, dist1, x), Mathf.Lerp(dist2 * 2, -dist2 * 2, y));
            Speedline2_1.anchoredPosition = new Vector2(Mathf.Lerp(speedLineDist, -speedLineDist, x), Mathf.Lerp(speedLineDist, -speedLineDist, y));
            Speedline2_2.anchoredPosition = new Vector2(Mathf.Lerp(speedLineDist2, -speedLineDist2, x), Mathf.Lerp(speedLineDist2, -speedLineDist2, y));
        }

    }

    public void TransitionIn()
    {
        Reset();
        isTransiting = true;
        // With the default times, Speedline2_1 (1.8s) is the longest tween. Clearing isTransiting
        // on its completion therefore drops the flag as the last element lands.
        LeanTween.move(Player1, Vector2.zero, Player1TransistionTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Player2, Vector2.zero, Player2TransistionTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Speedline1_1, Vector2.zero, Speedline1_1TransistionTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Speedline2_1, Vector2.zero, Speedline2_1TransistionTime).setEase(LeanTweenType.easeOutCubic).onComplete += delegate { isTransiting = false; };
        LeanTween.move(Speedline1_2, Vector2.zero, Speedline1_2TransistionTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Speedline2_2, Vector2.zero, Speedline2_2TransistionTime).setEase(LeanTweenType.easeOutCubic);
    }

    public void TransitionOut()
    {
        isTransiting = true;
        // Durations are 1.75 times the in-times, so Player1 at the default 1s takes 1.75s. Each
        // speedline heads for its own player's scaled anchor.
        LeanTween.move(Player1, Player1Pos2.anchoredPosition * 0.35f, Player1TransistionTime * 1.75f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Player2, Player2Pos2.anchoredPosition * 0.35f, Player2TransistionTime * 1.75f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Speedline1_1, Player1Pos2.anchoredPosition * 0.35f, Speedline1_1TransistionTime * 1.75f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Speedline2_1, Player2Pos2.anchoredPosition * 0.35f, Speedline2_1TransistionTime * 1.75f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Speedline1_2, Player1Pos2.anchoredPosition * 0.35f, Speedline1_2TransistionTime * 1.75f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(Speedline2_2, Player2Pos2.anchoredPosition * 0.35f, Speedline2_2TransistionTime * 1.75f).setEase(LeanTweenType.easeOutCubic);
    }
    /// <summary>
    /// Called first by TransitionIn so every tween starts from the first anchors.
    /// </summary>
    public void Reset()
    {
        Player1.anchoredPosition = Player1Pos1.anchoredPosition;
        Player2.anchoredPosition = Player2Pos1.anchoredPosition;
        Speedline1_1.anchoredPosition = Player1Pos1.anchoredPosition;
        Speedline2_1.anchoredPosition = Player2Pos1.anchoredPosition;
        Speedline1_2.anchoredPosition = Player1Pos1.anchoredPosition;
        Speedline2_2.anchoredPosition = Player2Pos1.anchoredPosition;
    }
}
