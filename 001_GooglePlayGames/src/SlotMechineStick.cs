/*
 * Animates the slot machine lever from touch or mouse drags and decides when a pull counts.
 * OnPress records the offset between the pointer and the ball. Update moves the ball and stretches
 * the stick while the lever is held, charges coins once the ball passes three quarters of its
 * lower limit, and springs the lever back after release. OnRelease then fires OnPull(true) if the
 * charge worked, or offers the shop if it failed. SlotMechine reads and sets IsAbleToPull to lock
 * the lever while the reels spin.
 */
using System;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public class SlotMechineStick : MonoBehaviour
{
private const int CHANCE_COST = 500;

public Canvas canvas;
/// <summary>
/// Per-axis factors from screen pixels to canvas units, set by CarvesAdjust.
/// </summary>
private Vector2 referenceResolution;

public RectTransform Stick;
public RectTransform Ball;

public Action<bool> OnPull;

private Vector3 TouchPositionOffset;

/// <summary>
/// The stick's y scale runs from 1 at rest to -1 when fully pulled, which flips it.
/// </summary>
private float MaxScaleY = 1;
private float MinScaleY = -1;

private float MaxTime = 0.25f;

private bool isPulling, isPulled;

private RectTransform SlotMechineRectTransform;

private float MaxBallHeight, MinBallHeight;

private float MaxStickHeight, MinStickHeight;

private bool isAbleToPull = true;

/// <summary>
/// Lowest pointer height seen in the current drag. It is set to 1000 on press so the first frame
/// counts as moving down.
/// </summary>
private float preMouseHeight = 1000;

private float timer;

private bool PullerLock = false;
private bool PullerReseted = true;
private bool isRolling;
private bool notEnoughMoney;

public bool IsAbleToPull
{
    get { return isAbleToPull; }
    set { isAbleToPull = value; }
}

private void Start()
{
    CarvesAdjust();
    Input.simulateMouseWithTouches = true;
    SlotMechineRectTransform = gameObject.GetComponent<RectTransform>();
    MaxBallHeight = Ball.anchoredPosition.y;
    // The lower limit is the negated rest height divided by 1.05; a rest height of 100 gives about
    // -95.2.
    MinBallHeight = -Ball.anchoredPosition.y / 1.05f;
    MaxStickHeight = Stick.anchoredPosition.x;
    MinStickHeight = Stick.anchoredPosition.x;
    // Only these values take effect: the stick offset runs from 0 at rest to -15 when fully
    // pulled.
    MaxStickHeight = -15;
    MinStickHeight = 0;
}

private void Update()
{
    if (isPulling && isAbleToPull)
    {
        if(PullerReseted == true)
        {
            isAbleToPull = true;
        }
        if (isAbleToPull == false)
        {
            PullerLock = true;
        }
        float MouseHeight, HalfHeight;
        // Ball target taken from the previous lowest pointer height, moved into the machine's
        // space by the press offset.
        float pitchTemp = preMouseHeight - SlotMechineRectTransform.anchoredPosition.y + TouchPositionOffset.y;
        float ScalePitch = 0f;
        float WordNumBarAdjust = 0f;
        if (Application.isMobilePlatform)
        {
            MouseHeight = AdjustInputPos(Input.GetTouch(0).position).y;
        }
        else
        {
            MouseHeight = AdjustInputPos(Input.mousePosition).y;
        }


        // While the pointer moves down or holds still, the ball follows within its limits, and the
        // stick's scale and offset are interpolated from the ball's place. With limits -95 and 100
        // and the ball at 2.5, HalfHeight is 0.5, so the scale is 0 and the offset is -7.5.
        if (preMouseHeight - MouseHeight >= 0)
        {
            preMouseHeight = MouseHeight;
            if (pitchTemp < 0 && PullerLock == true)
            {
                pitchTemp = 0;
                ScalePitch = 0;
                WordNumBarAdjust = 0;
            }
            else if (pitchTemp > MaxBallHeight)
            {
                pitchTemp = MaxBallHeight;
                ScalePitch = MaxScaleY;
                WordNumBarAdjust = MinStickHeight;
            }
            else if (pitchTemp < MinBallHeight)
            {
                pitchTemp = MinBallHeight;
                ScalePitch = MinScaleY;
                WordNumBarAdjust = MaxStickHeight;
            }
            else
            {
                HalfHeight = Mathf.InverseLerp(MinBallHeight, MaxBallHeight, pitchTemp);
                ScalePitch = Mathf.Lerp(MinScaleY, MaxScaleY, HalfHeight);
                WordNumBarAdjust = Mathf.Lerp(MaxStickHeight, MinStickHeight, HalfHeight);
            }
            Stick.localScale = new Vector3(1, ScalePitch, 1);
            Stick.anchoredPosition = new Vector2(Stick.anchoredPosition.x, WordNumBarAdjust);
            Ball.anchoredPosition = new Vector2(Ball.anchoredPosition.x, pitchTemp);
        }
       
        
        else if (preMouseHeight - MouseHeight > -25 && isPulled == false)
        {
            pitchTemp = MouseHeight - SlotMechineRectTransform.anchoredPosition.y + TouchPositionOffset.y;
            HalfHeight = Mathf.InverseLerp(MinBallHeight, MaxBallHeight, pitchTemp);
            ScalePitch = Mathf.Lerp(MinScaleY, MaxScaleY, HalfHeight);
            WordNumBarAdjust = Mathf.Lerp(MaxStickHeight, MinStickHeight, HalfHeight);

            if (pitchTemp > MaxBallHeight)
            {
                pitchTemp = MaxBallHeight;
                ScalePitch = MaxScaleY;
                WordNumBarAdjust = MinStickHeight;
            }
            else if (pitchTemp < 0 && isAbleToPull != true)
            {
                pitchTemp = 0;
                ScalePitch = 0;
                WordNumBarAdjust = 0;
            }
            Stick.localScale = new Vector3(1, ScalePitch, 1);
            Stick.anchoredPosition = new Vector2(Stick.anchoredPosition.x, WordNumBarAdjust);
            Ball.anchoredPosition = new Vector2(Ball.anchoredPosition.x, pitchTemp);
        }
        ////////////////////////////////////////Start to Rolling slot machine
        if (pitchTemp < MinBallHeight * 0.75f && isAbleToPull == true)
        {
            if (!isPulled)
            {
                GameAudio.Instance.Play(UISoundEffect.SLOT_MECHINE_DOWN, 0f, "UISFX");
            }
            if (!isPulled)
            {
                // On success the pull is logged and marked rolling. On failure the shop prompt
                // waits until OnRelease.
                if(RewardSystem.Instance.DeductCoins(CHANCE_COST))
                {
                    StatisticsManager.Instance.LogSlotMachinePullEvent();
                    isRolling = true;
                }
                else
                {
                    notEnoughMoney = true;
                }

            }
            isPulled = true;
        }
    }
    else if (isPulled)
    {
        float Ball_Next, Scale_Next, Stick_Next;
        float ReturnAdjust = 10;
        float TimeAdjust = Time.deltaTime * ReturnAdjust;
        Ball_Next = Mathf.Lerp(Ball.anchoredPosition.y, MaxBallHeight, TimeAdjust);
        Scale_Next = Mathf.Lerp(Stick.localScale.y, MaxScaleY, TimeAdjust);
        Stick_Next = Mathf.Lerp(Stick.anchoredPosition.y, MinStickHeight, TimeAdjust);
        if (Ball_Next >= MaxBallHeight - 1)
        {
            Ball_Next = MaxBallHeight;
            Scale_Next = MaxScaleY;
            Stick_Next = MinStickHeight;
            isPulled = false;
        }
        Stick.localScale = new Vector3(1, Scale_Next, 1);
        Stick.anchoredPosition = new Vector2(Stick.anchoredPosition.x, Stick_Next);
        Ball.anchoredPosition = new Vector2(Ball.anchoredPosition.x, Ball_Next);
    }
}

public void OpenShop(MessageEvent e)
{
    Singleton<BackNavigation>.Instance.RemoveEvent();
    GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, "UISFX");
    CoinUISystem.Instance.ShowShop();
    MessageBox.Close(e);
}

public void CloseMessageBox(MessageEvent e)
{
    Singleton<BackNavigation>.Instance.RemoveEvent();
    GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0f, "UISFX");
    MessageBox.Close(e);
}

/// <summary>
/// Fixes the canvas reference height at 768 and matches its width to the screen aspect, so both
/// factors equal 768/Screen.height; a 1536-pixel-tall screen gives 0.5.
/// </summary>
private void CarvesAdjust()
{
    var scaler = canvas.GetComponent<CanvasScaler>();
    float DisplayRadio = Screen.height / 768f;
    scaler.referenceResolution = new Vector2(Screen.width / DisplayRadio, 768);
    referenceResolution = new Vector2(scaler.referenceResolution.x / Screen.width, scaler.referenceResolution.y / Screen.height);
}

private Vector3 AdjustInputPos(Vector2 pos)
{
    return new Vector3(pos.x * referenceResolution.x, pos.y * referenceResolution.y, 0);
}

public void OnPress()
{
    // A drag starts only while the lever is unlocked, and on mobile only with exactly one touch.
    if (isAbleToPull)
    {
        if (Application.isMobilePlatform && Input.touchCount == 1)
        {
            isPulling = true;
            preMouseHeight = 1000;
            // The offset keeps the ball at the same distance from the pointer for the whole drag.
            TouchPositionOffset = (SlotMechineRectTransform.anchoredPosition3D + Ball.anchoredPosition3D) - AdjustInputPos(Input.GetTouch(0).position); if (isAbleToPull)
            {
                PullerReseted = true;
            }
        }
        else if (!Application.isMobilePlatform)
        {
            isPulling = true;
            preMouseHeight = 1000;
            TouchPositionOffset = (SlotMechineRectTransform.anchoredPosition3D + Ball.anchoredPosition3D) - AdjustInputPos(Input.mousePosition); if (isAbleToPull)
            {
                PullerReseted = true;
            }
            PullerLock = false;
        }
    }
}

/*
    This method is trigger on slot machine lever release
*/
public void OnRelease()
{
    // A failed charge opens a yes/no prompt, and the back button closes it. Otherwise the coin
    // display refreshes, and OnPull(true) fires only if this drag both reached the pull point and
    // paid.
    if (isPulling)
    {
        if (notEnoughMoney)
        {
            notEnoughMoney = false;
            MessageEvent message = MessageBox.ShowMessageYesNo (canvas, "Insufficient Coins", "Not enough coins. Get more coins?", e => OpenShop(e), e => CloseMessageBox(e));
            Singleton<BackNavigation>.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(message);
                Singleton<BackNavigation>.Instance.RemoveEvent();
            });
        }
        else
        {
            CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);
            if (OnPull != null && isPulled && isRolling)
            {
                OnPull(true);
            }
        }
        if (isPulled)
        {
            GameAudio.Instance.Play(UISoundEffect.SLOT_MECHINE_UP, 0f, "UISFX");
        }
        isPulling = false;
        // Every release sets isPulled, so Update always springs the lever back to rest.
        isPulled = true;
        PullerReseted = false;
        isRolling = false;
    }
}
}
