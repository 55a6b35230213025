/*
 * Drives the try-out offer for the item selected in a scroll list: it shows either a try button or
 * a countdown bar, asks for confirmation in a Yes/No message box, and charges coins before
 * starting a timed try-out. AssignTryOutData must run before OnTryOut, since it sets the scroller,
 * item, callbacks, price and prompt those steps use. On a successful charge actionEvent1 receives
 * the unlock data and the countdown restarts; when the countdown reaches zero, Update hands the
 * current slot to actionEvent2. Each message box it opens is paired with a back-navigation event
 * that its close paths remove.
 */
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;
using System;

public class TryOut : MonoBehaviour
{
    public ItemDatabase itemDataBase;
    public Canvas canvas;
    public GameObject TryOutButton;
    public GameObject RemainingBar;
    TimeSpan TimeRemaining = new TimeSpan(0, 0, 0);
    /// <summary>
    /// Value the countdown restarts from on each unlock.
    /// </summary>
    TimeSpan TimeSpanDuration = new TimeSpan(0, 30, 0);

    public Text RemainingTimerTextBox;
    public Text Price;
    public Text TryOutTime;

    UiScrolling2 uiScrolling;
    ItemType itemType;
    string ItemID;

    Action<UiScrollEvent, int, TryOutClass> actionEvent1;
    Action<UiScrollEvent, int> actionEvent2;

    int Cost = 0;
    string Message;

    public void Initialization(ItemDatabase _itemDataBase)
    {
        itemDataBase = _itemDataBase;
        TurnOff();
    }

	// Update is called once per frame
	void Update ()
    {
        if(RemainingBar.activeSelf)
        {
            if(TimeRemaining.TotalMilliseconds > 0)
            {
                // Counts with unscaled time, so a timeScale of zero does not stop the countdown;
                // the text shows minutes and seconds only, e.g. 90 seconds left reads 01:30.
                TimeRemaining -= TimeSpan.FromSeconds(Time.unscaledDeltaTime);
                RemainingTimerTextBox.text = "" + TimeRemaining.Minutes.ToString("D2") + ":" + TimeRemaining.Seconds.ToString("D2");
            }
            else
            {
                // Called on every frame in which the bar is still shown with no time left, passing
                // the data and index of the scroller's main slot.
                if (actionEvent2 != null)
                    actionEvent2(uiScrolling.getUiComponentDataList[uiScrolling.GetMainSlot], uiScrolling.GetMainIndex);
            }
        }
	}

    public void ShowTryButton()
    {
        RemainingBar.SetActive(false);
        TryOutButton.SetActive(true);
    }

    public void ShowRemainingBar(TimeSpan _timeSpan)
    {
        TimeRemaining = _timeSpan;
        RemainingBar.SetActive(true);
        TryOutButton.SetActive(false);
    }

    public void TurnOff()
    {
        itemType = ItemType.CoinItem;
        ItemID = "";

        RemainingBar.SetActive(false);
        TryOutButton.SetActive(false);
        // Clears only the unlock callback; actionEvent2 keeps its previous value.
        actionEvent1 = null;
    }

    public void AssignTryOutData(UiScrolling2 _uiScrolling2, ItemType _itemType, string itemID, Action<UiScrollEvent, int, TryOutClass> _event, Action<UiScrollEvent, int> _event2)
    {
        uiScrolling = _uiScrolling2;
        itemType = _itemType;
        ItemID = itemID;
        actionEvent1 = _event;
        actionEvent2 = _event2;
        AssignPrice(_itemType);
        TryOutTime.text = "" + ItemData.MaxTryOutTime.Minutes.ToString("D2") + ":" + ItemData.MaxTryOutTime.Seconds.ToString("D2");
    }

    /// <summary>
    /// The unlock lambda reads the scroller's main slot when the coins are charged, not when this
    /// button is pressed.
    /// </summary>
    public void OnTryOut()
    {
        TryoutMessageBox(canvas, itemType, ItemID, (tryOutClass) =>
        {
            UnlockItem(uiScrolling.getUiComponentDataList[uiScrolling.GetMainSlot], uiScrolling.GetMainIndex, actionEvent1, tryOutClass);
        });
    }

    void UnlockItem(UiScrollEvent ui, int index, Action<UiScrollEvent, int, TryOutClass> _event, TryOutClass tryOutClass)
    {
        // Restarts the on-screen countdown at the full duration; the end time passed on is taken
        // from the item database instead.
        TimeRemaining = TimeSpanDuration;
        if (_event != null)
            _event(ui, index, tryOutClass);
    }

    void TryoutMessageBox(Canvas canvas, ItemType _type, string itemID, Action<TryOutClass> onUnlock)
    {
        MessageEvent message = MessageBox.ShowMessageYesNo(canvas, "Try Out", Message, (e) =>
        {
            CheckTryOut(e, _type, itemID, onUnlock);
        }, (e) =>
        {
            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            MessageBox.Close(e);
            Singleton<BackNavigation>.Instance.RemoveEvent();
        });

        // Lets the back key close the prompt; both the No button and this handler remove the
        // registered event again.
        Singleton<BackNavigation>.Instance.RegisterEvent(() =>
        {
            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            MessageBox.Close(message);
            Singleton<BackNavigation>.Instance.RemoveEvent();
        });
    }

    void AssignPrice(ItemType type)
    {
        switch (type)
        {
            case ItemType.TeamItem:
                Cost = 8000;
                Message = "Are you sure you want to try out this team for 30 minutes at the price of 8000 Coins?";
                break;

            case ItemType.StadiumItem:
                Cost = 7000;
                Message = "Are you sure you want to try out this location for 30 minutes at the price of 7000 Coins?";
                break;

            case ItemType.EffectItem:
                Cost = 5000;
                Message = "Are you sure you want to try out this ball effect for 30 minutes at the price of 5000 Coins?";
                break;

            // Other types leave Cost and Message as set by the previous call.
            default:
                Debug.LogError("[TryOut] Known Item: " + type);
                break;
        }
        // Adds group separators per the current culture, e.g. 8000 shows as 8,000 under an English
        // culture.
        Price.text = string.Format("{0:n0}", Cost);
    }


    void CheckTryOut(MessageEvent e, ItemType _type, string itemID, Action<TryOutClass> onUnlock)
    {
        // The prompt is closed and its back event removed before charging, so either outcome
        // starts with no prompt open.
        MessageBox.Close(e);
        Singleton<BackNavigation>.Instance.RemoveEvent();
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, "UISFX");

        if (Singleton<RewardSystem>.Instance.DeductCoins(Cost))
        {
            StatisticsManager.Instance.LogMenuEvent(AnalyticsMenuEvent.TryOutItem, itemID);
            itemDataBase.TryOutItem(_type, itemID);

            TryOutClass tryOutClass = new TryOutClass();
            // The end time is UTC now plus the try-out time the database reports for the item
            // after TryOutItem has run.
            tryOutClass.PrediectTimeEnd = DateTime.UtcNow.Add(itemDataBase.GetItem(_type, itemID).TryOutRemaining);

            if (onUnlock != null)
                onUnlock(tryOutClass);
        }
        else
        {
            MessageEvent message = MessageBox.ShowMessageYesNo(canvas, "Insufficient Coins", "Not enough coins. Get more coins?", (messageEvent) =>
            {
                OpenShop(messageEvent);
            }, (messageEvent) =>
            {
                CloseMessageBox(messageEvent);
            });
            // Pops in the box's second child from zero to full scale over 0.2 seconds.
            Transform child = message.gameObject.transform.GetChild(1);
            child.transform.localScale = Vector3.zero;
            LeanTween.scale(child.gameObject, Vector3.one, 0.2f).setDelay(0).setEase(LeanTweenType.easeInOutCubic);

            Singleton<BackNavigation>.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(message);
                Singleton<BackNavigation>.Instance.RemoveEvent();
            });
        }
        // Runs in both branches so the coin display matches the balance after a charge or a
        // refused one.
        CoinUISystem.Instance.SetCoinValue(Singleton<RewardSystem>.Instance.RealCoinsCount, null);
    }

    void OpenShop(MessageEvent e)
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, "UISFX");
        CoinUISystem.Instance.ShowShop();

        MessageBox.Close(e);
    }
    void CloseMessageBox(MessageEvent e)
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, "UISFX");

        MessageBox.Close(e);
    }
}
