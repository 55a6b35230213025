/*
 * Shows one in-app purchase offer and plays an unlock effect after a purchase. SetProduct stores
 * the product ID and registers for price updates. ButtonPress hands that ID to OnPress, and
 * SetActive(false) clears it. UnlockIAPItemEffect plays a scale-in sequence and stores the
 * continuation that Continue runs once the effect has scaled away.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class SpecialPurchaseMenu : MonoBehaviour {

    [SerializeField] private string ID = string.Empty;
    public Text Currency;
    public Text Amount;
    public Action<string> OnPress;
    public Action OnContinue;
    public GameObject menu;
    public GameObject UnlockIAPEffect;
    public RectTransform Flash;
    public RectTransform TeamFrame;
    public Image TeamFramePreview;
    public GameObject TouchToContinue;
    public Text TouchToContinueText;

    public void SetButton(Action<string> onPress)
    {
        OnPress = onPress;
    }

    public void ButtonPress()
    {
        if(OnPress != null)
        {
            OnPress(ID);
        }

    }

    public void SetProduct(string iapID)
    {
        ID = iapID;
        // Each non-empty price string is written into Amount; a null or empty price leaves the
        // previous text.
        Singleton<IAPManager>.Instance.RegisterForPriceUpdate(ID, (string value) =>
        {
            Debug.Log("IAP Value: " + value);
            if(!string.IsNullOrEmpty(value))
            {
                Amount.text = value;
            }
        });
    }

    public void SetActive(bool isActive)
    {
        menu.SetActive(isActive);

        if (!isActive)
        {
            ID = string.Empty;
        }
    }

    public void UnlockIAPItemEffect(Sprite _sprite, string message, System.Action onContinue)
    {
        OnContinue = onContinue;
        UnlockIAPEffect.SetActive(true);
        // A previous Continue left the effect at zero scale with the frame and flash hidden.
        UnlockIAPEffect.transform.localScale = Vector3.one;
        TeamFrame.gameObject.SetActive(true);
        Flash.gameObject.SetActive(true);
        TouchToContinue.gameObject.SetActive(false);
        TeamFramePreview.sprite = _sprite;
        TeamFrame.localScale = Vector3.zero;
        Flash.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        // Chained sequence: the frame grows from 0 to 1.2 in 0.5s, settles to 1 in 0.15s, then
        // waits 0.25s. The prompt therefore appears about 0.9s after this call.
        LeanTween.scale(TeamFrame, new Vector3(1.2f, 1.2f, 1.2f), 0.5f).setEase(LeanTweenType.easeOutCubic).onComplete += delegate ()
        {
            LeanTween.scale(TeamFrame, new Vector3(1, 1, 1), 0.15f).setEase(LeanTweenType.easeInCubic).onComplete += delegate ()
            {
                LeanTween.delayedCall(0.25f, delegate () {
                    TouchToContinue.gameObject.SetActive(true);
                    TouchToContinueText.text = message;
                });
            };
        };

        // The flash grows from 0.5 to 1 in 0.3s alongside the frame. Update spins it while it
        // stays active.
        LeanTween.scale(Flash, Vector3.one, 0.3f);
    }

    public void Continue()
    {
        TouchToContinue.gameObject.SetActive(false);
        // The effect grows to 2x in 0.5s, then shrinks to 0 in 0.35s. The continuation runs only
        // after both steps.
        LeanTween.scale(UnlockIAPEffect, new Vector3(2, 2, 2), 0.5f).setEase(LeanTweenType.easeInCubic).onComplete += delegate ()
        {
            LeanTween.scale(UnlockIAPEffect, new Vector3(0, 0, 0), 0.35f).setEase(LeanTweenType.easeOutCubic).onComplete += delegate ()
            {
                TeamFrame.gameObject.SetActive(false);
                Flash.gameObject.SetActive(false);
                UnlockIAPEffect.gameObject.SetActive(false);
                if (OnContinue != null)
                {
                    OnContinue();
                    // Cleared after the call, so one stored continuation runs once per
                    // UnlockIAPItemEffect.
                    OnContinue = null;
                    TouchToContinueText.text = "Null";
                }
                else
                {
                    Debug.LogWarning("OnContinue is Null");
                }
            };
        };
    }

    void Update()
    {
        if(Flash.gameObject.activeSelf)
        {
            // Turns 0.05 degrees about the z axis per frame, so the spin speed follows the frame
            // rate.
            Flash.Rotate(Vector3.forward, 0.05f);
        }
    }
}
