/*
 * Tests drive UISystemController.ActivateUI on named TempUISystem entries and step the engine
 * clock. They check the panel's position, alpha, scale and y rotation, and when the completion
 * callback runs. Helpers build a fresh canvas, a panel on it and a controller holding one entry.
 * Count is the callback whose running total the tests assert. The last test calls
 * ActivationOnStart on a view's model directly and checks the state it leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// F1: UISystemController shows and hides UISystemView panels through UISystemModel's LeanTween
/// transitions. The canvas is 800x600 centred at (400, 300), so the off-screen bounds are x -1000..1800
/// and y -1000..1600; each panel is 200x100 and rests at the centre. Speed 6 gives 0.5 s.
/// </summary>
public class UISystemControllerTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so calls starts at 0 in every test.
    /// </summary>
    private int calls;

    private void Count()
    {
        calls++;
    }

    private static RectTransform MakeCanvas()
    {
        RectTransform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<RectTransform>();
        canvas.sizeDelta = new Vector2(800f, 600f);
        canvas.position = new Vector3(400f, 300f, 0f);
        return canvas;
    }

    /// <summary>
    /// A panel whose scripts wake together on activation, as in a loaded scene.
    /// </summary>
    private static UISystemView Panel(RectTransform canvas)
    {
        GameObject go = new GameObject("Panel", typeof(RectTransform));
        // The panel is inactive while it is parented, sized and placed. Its size and resting
        // position at the canvas centre are therefore set before SetActive(true) wakes its
        // scripts.
        go.SetActive(false);
        go.transform.SetParent(canvas, false);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(200f, 100f);
        rt.position = new Vector3(400f, 300f, 0f);
        UISystemView view = go.AddComponent<UISystemView>();
        go.SetActive(true);
        return view;
    }

    private static UISystemController Controller(TempUISystem entry)
    {
        UISystemController ui = new GameObject("UI").AddComponent<UISystemController>();
        ui.allUI.Add(entry);
        return ui;
    }

    private static TempUISystem Entry(TransitionType type)
    {
        // Each entry gets its own canvas and the name "menu". Linear easing makes the position
        // change evenly over the transition.
        return new TempUISystem("menu", Panel(MakeCanvas()), type, LeanTweenType.linear);
    }

    private static UISystemController Single(TransitionType type, out UISystemView view)
    {
        TempUISystem entry = Entry(type);
        view = entry.uiSystem;
        return Controller(entry);
    }

    private static string State(UISystemView view)
    {
        RectTransform rt = view.myRectTransform;
        // Formats position, alpha to at most two decimals, local scale and y rotation in whole
        // degrees into one string. Example: "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0".
        return rt.position + " a" + view.myGroup.alpha.ToString("0.##") + " s" + rt.localScale + " r" + rt.rotation.eulerAngles.y.ToString("0");
    }

    /// <summary>
    /// SLIDE hides to x -1100, the left bound -1000 minus half the 200 wide panel. FADE hides to
    /// alpha 0, and POP hides to y scale 0.
    /// </summary>
    [Theory]
    [InlineData(TransitionType.SLIDE, "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0", "(-1100.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0")]
    [InlineData(TransitionType.FADE, "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0", "(400.0, 300.0, 0.0) a0 s(1.0, 1.0, 1.0) r0")]
    [InlineData(TransitionType.POP, "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 0.0) r0", "(400.0, 300.0, 0.0) a1 s(1.0, 0.0, 0.0) r0")]
    [InlineData(TransitionType.FLIP, "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0", "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0")]
    public void ActivateUI_ShowsAndHidesWithTheTransition_CallingBackOnceWhenTheTweenEnds(TransitionType type, string shown, string hidden)
    {
        Engine.Reset();
        UISystemController ui = Single(type, out UISystemView view);

        ui.ActivateUI(true, Count, "menu");
        // At 0.4 s the 0.5 s transition is still running and no callback has run; by 0.6 s it has
        // run once.
        Engine.Run(0.4f);
        Assert.Equal(0, calls);
        Engine.Run(0.2f);
        Assert.Equal(1, calls);
        Assert.Equal(shown, State(view));

        ui.ActivateUI(false, null, "menu");
        // The callback passed when hiding is null, and 0.6 s covers the whole 0.5 s transition.
        Engine.Run(0.6f);
        Assert.Equal(hidden, State(view));
    }

    [Fact]
    public void ActivateUI_OnAGroup_DelaysElementJByDelayTimeTimesJ_CountingNullElements()
    {
        Engine.Reset();
        RectTransform canvas = MakeCanvas();
        UISystemView first = Panel(canvas);
        UISystemView third = Panel(canvas);
        // The null keeps its index in the list, so third is element 2 with a delay of 2 × 0.5 =
        // 1.0 s. It runs from 1.0 to 1.5 s.
        TempUISystem group = new TempUISystem("group", new List<UISystemView> { first, null, third }, TransitionType.SLIDE, LeanTweenType.linear);
        group.SetDelayTime(0.5f);
        UISystemController ui = Controller(group);

        ui.ActivateUI(true, Count, "group");
        // At 0.6 s only first has finished, so there is one call. third still waits at its slide
        // start, x -1100.
        Engine.Run(0.6f);
        Assert.Equal(1, calls);
        Assert.Equal(new Vector3(-1100f, 300f, 0f), third.myRectTransform.position);
        Engine.Run(0.6f);
        Assert.Equal(1, calls);
        // At 1.6 s third has finished, giving the second call, and it rests at the centre.
        Engine.Run(0.4f);
        Assert.Equal(2, calls);
        Assert.Equal(new Vector3(400f, 300f, 0f), third.myRectTransform.position);
    }

    [Fact]
    public void Callback_StaysRegisteredForItsName_UntilRemoved_AndARunningTransitionKeepsIt()
    {
        Engine.Reset();
        UISystemController ui = Single(TransitionType.FADE, out UISystemView view);

        ui.ActivateUI(true, Count, "menu");
        Engine.Run(0.6f);
        // Hiding with a null callback still calls Count, because the callback stays registered
        // under "menu" from the show.
        ui.ActivateUI(false, null, "menu");
        Engine.Run(0.6f);
        Assert.Equal(2, calls);

        ui.ActivateUI(true, null, "menu");
        // The callback is removed while the show runs, yet that transition still calls it, giving
        // 3. The hide that follows no longer does.
        ui.RemoveOnCompleteTransition(Count, "menu");
        Engine.Run(0.6f);
        Assert.Equal(3, calls);
        ui.ActivateUI(false, null, "menu");
        Engine.Run(0.6f);
        Assert.Equal(3, calls);
    }

    [Fact]
    public void ActivatingANameAgainWithTheSameCallback_CallsItBackOncePerTransition()
    {
        Engine.Reset();
        UISystemController ui = Single(TransitionType.FADE, out UISystemView view);

        ui.ActivateUI(true, Count, "menu");
        // The same callback given twice for "menu" is counted once, so each transition adds
        // exactly one call.
        ui.ActivateUI(true, Count, "menu");
        Engine.Run(0.6f);
        Assert.Equal(1, calls);
        ui.ActivateUI(false, Count, "menu");
        Engine.Run(0.6f);
        Assert.Equal(2, calls);
    }

    [Theory]
    [InlineData(SlideInDirection.LEFT, false, -1100f, 300f)]
    [InlineData(SlideInDirection.RIGHT, false, 1900f, 300f)]
    [InlineData(SlideInDirection.TOP, false, 400f, 1650f)]
    [InlineData(SlideInDirection.BOTTOM, false, 400f, -1050f)]
    [InlineData(SlideInDirection.RIGHT, true, 50f, 60f)]
    public void Slide_EntersFromAndLeavesToThePlaceJustPastTheBounds_OrTheCustomPosition(SlideInDirection side, bool custom, float x, float y)
    {
        Engine.Reset();
        TempUISystem entry = Entry(TransitionType.SLIDE);
        // The cast reuses the enum's underlying value, so the panel leaves to the same side it
        // enters from.
        entry.SetSlide(side, (SlideOutDirection)side);
        // The expected places are the bounds plus half the panel. LEFT gives -1000 - 100 = -1100,
        // RIGHT gives 1800 + 100 = 1900, TOP gives 1600 + 50 = 1650 and BOTTOM gives -1000 - 50 =
        // -1050. With custom set, (50, 60) is both the start and the end.
        entry.SetIsCustom(custom, new Vector2(50f, 60f));
        UISystemController ui = Controller(entry);
        Transform panel = entry.uiSystem.transform;

        ui.ActivateUI(true, null, "menu");
        // No time has run yet, so ActivateUI has already placed the panel at its start.
        Assert.Equal(new Vector3(x, y, 0f), panel.position);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(400f, 300f, 0f), panel.position);
        ui.ActivateUI(false, null, "menu");
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(x, y, 0f), panel.position);
    }

    [Theory]
    [InlineData(PopDirection.HORIZONTAL, 1f, 0f)]
    [InlineData(PopDirection.VERTICAL, 0f, 1f)]
    [InlineData(PopDirection.CENTER, 0f, 0f)]
    [InlineData(PopDirection.REVERSE, 1.5f, 1.5f)]
    public void Pop_GrowsFromAndShrinksToTheDirectionsShape(PopDirection direction, float x, float y)
    {
        Engine.Reset();
        TempUISystem entry = Entry(TransitionType.POP);
        entry.SetPop(direction);
        UISystemController ui = Controller(entry);
        Transform panel = entry.uiSystem.transform;

        ui.ActivateUI(true, null, "menu");
        Assert.Equal(new Vector3(x, y, 0f), panel.localScale);
        Engine.Run(0.6f);
        // The resting scale asserted is (1, 1, 0); the direction only changes the scale the panel
        // grows from and shrinks to.
        Assert.Equal(new Vector3(1f, 1f, 0f), panel.localScale);
        ui.ActivateUI(false, null, "menu");
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(x, y, 0f), panel.localScale);
    }

    [Theory]
    [InlineData(ActivationType.NONE, TransitionType.FADE, "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0")]
    [InlineData(ActivationType.STAY, TransitionType.SLIDE, "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0")]
    [InlineData(ActivationType.HIDE, TransitionType.SLIDE, "(-1100.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0")]
    [InlineData(ActivationType.HIDE, TransitionType.FADE, "(-1100.0, 300.0, 0.0) a0 s(1.0, 1.0, 1.0) r0")]
    [InlineData(ActivationType.HIDE, TransitionType.POP, "(-1100.0, 300.0, 0.0) a1 s(0.0, 0.0, 0.0) r0")]
    [InlineData(ActivationType.ACTIVE, TransitionType.FADE, "(400.0, 300.0, 0.0) a1 s(1.0, 1.0, 1.0) r0")]
    [InlineData(ActivationType.DEACTIVE, TransitionType.POP, "(400.0, 300.0, 0.0) a1 s(1.0, 0.0, 0.0) r0")]
    public void ActivationOnStart_AppliesTheStartUpStateOfTheViewsSettings(ActivationType activation, TransitionType type, string state)
    {
        Engine.Reset();
        UISystemView view = Panel(MakeCanvas());
        view.activationType = activation;
        view.transitionType = type;
        view.movementType = LeanTweenType.linear;

        // HIDE moves the panel to x -1100 whatever the transition is. FADE then also sets alpha 0
        // and POP sets scale 0. DEACTIVE with POP gives the popped-out scale but keeps the
        // position. NONE, STAY and ACTIVE leave the panel resting at the centre.
        view.UISystemModel().ActivationOnStart(false);
        Engine.Run(0.6f);
        Assert.Equal(state, State(view));
    }
}
