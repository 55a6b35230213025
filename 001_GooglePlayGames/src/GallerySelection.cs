/*
 * Runs a nine-piece puzzle purchase screen. The player buys one chosen piece for 10000 coins, the
 * remaining pieces for 8000 each, or all of them for 36000. Initialization lays out the pieces
 * from the item's PiecesProgress bits, sets prices and selects the first locked piece. The buttons
 * switch between three modes, each shown by one of the Heighlight objects. OnNext asks for
 * confirmation, Purchase deducts coins and picks the pieces, and the ShowPieaces coroutine
 * animates them, sets their bits, records the unlock and, on the last piece, reveals the full
 * image. isTransiting and GrayScreen block input while the coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.NorroNor;
using Galretix.Framework.Util;

public class GallerySelection : MonoBehaviour
{
    #region Public Fields
    public List<Image> OutlineList;
    public List<Image> BlackList;
    public List<Sprite> BlackSpriteList;
    public List<Sprite> HighlightSpriteList;
    public List<Image> PreviewList;
    public List<Image> BackgroundList;
    public List<Image> MaskingList;
    public InvAndSlotMenu invAndSlotMenu;
    public GameObject NextButton;
    public Sprite DemoSprite;

    public GameObject Heighlight1;
    public GameObject Heighlight2;
    public GameObject Heighlight3;

    public Text ItemTextBoxName;
    public Image FullUnlockImage;
    public Canvas canvas;
    public Button onBackButton;

    public GameObject PurchaseButton2;
    public GameObject PurchaseButton3;

    /// <summary>
    /// Index 0 is the single-piece price, 1 the remaining-pieces price and 2 the all-pieces price;
    /// CheckPrice fills them.
    /// </summary>
    public List<Text> PriceTag;

    public UnlockSystem unlockSystem;

    private ItemType itemType;
    private int ItemIndex;
    public List<Button> ButtonList;
    #endregion

    #region Private Fields
    /// <summary>
    /// -1 means no single piece is selected, which is the case in the remaining and all modes.
    /// </summary>
    private int SelectedIndex = -1;
    /// <summary>
    /// Piece indexes that the next ShowPieaces run reveals.
    /// </summary>
    private List<int> SelectedList;

    #endregion

    #region Reference
    /// <summary>
    /// The same BitArray object as the item's PiecesProgress, so setting a bit here changes the
    /// item data too.
    /// </summary>
    private System.Collections.BitArray bitArray;
    private ItemData itemGalleryData;
    /// <summary>
    /// Count of locked pieces from the last CheckPrice. Both OnNext and Purchase use it to price
    /// the remaining pieces.
    /// </summary>
    private int Pieceslocked;
    #endregion

    private float AntiSpamTimer = 0f;
    public GameObject GrayScreen;
    ItemDatabase itemDataBase;

    public ItemDatabase SetIteamDataBase
    {
        set
        {
            this.itemDataBase = value;
        }
    }

    private bool isUnlockAll;
    private bool isUnlockRemaining;
    private bool isPay;
    private bool isTransiting;
    private UISoundEffect unlockSoundEffect;
    /// <summary>
    /// Set once the whole puzzle is bought or revealed. Most actions check it and do nothing
    /// afterward.
    /// </summary>
    private bool Completed;

    /// <summary>
    /// Resets all mode flags and per-item state, so it must run each time a new item is shown.
    /// </summary>
    public void Initialization(ItemData itemData, PuzzleType puzzleType)
    {
        foreach (var button in ButtonList)
        {
            button.interactable = true;
        }

        List<bool> TempBitArray = new List<bool>();
        SelectedList = new List<int>();

        bitArray = itemData.PiecesProgress;
        itemGalleryData = itemData;

        Completed = false;
        onBackButton.interactable = true;
        isTransiting = false;

        SelectedIndex = -1;
        isUnlockRemaining = false;
        isUnlockAll = false;

        // SetUnlockPuzzle runs before CheckPrice because CheckPrice reads itemGalleryData, which
        // is assigned just above.
        SetUnlockPuzzle(bitArray, itemData, puzzleType);
        CheckPrice();

        NextButton.SetActive(true);

        Heighlight1.SetActive(true);
        Heighlight2.SetActive(false);
        Heighlight3.SetActive(false);
        GrayScreen.SetActive(false);

        // Selects the first locked piece so single-piece mode starts with a choice. If every bit
        // is set, SelectedIndex stays -1.
        for (int i = 0; i < bitArray.Count; i++)
        {
            if (bitArray[i] == false)
            {
                BlackList[i].sprite = HighlightSpriteList[i];
                SelectedIndex = i;
                break;
            }
        }
    }

    /// <summary>
    /// Counts locked pieces and shows one of two purchase buttons. For example, 3 locked pieces
    /// show button 2 at 24000. One locked piece disables ButtonList[1], since buying the remainder
    /// would equal buying that single piece. Nine or more locked show button 3 at 36000.
    /// </summary>
    public void CheckPrice()
    {
        if (!Completed)
        {
            PriceTag[0].text = 10000.ToString();
            Pieceslocked = 0;
            for (int i = 0; i < itemGalleryData.PiecesProgress.Count; i++)
            {
                if (itemGalleryData.PiecesProgress[i] == false)
                {
                    Pieceslocked += 1;
                }
            }
            if (Pieceslocked < 9)
            {
                PurchaseButton2.SetActive(true);
                PurchaseButton3.SetActive(false);
                if (Pieceslocked > 1)
                {
                    PriceTag[1].text = (8000 * Pieceslocked).ToString();
                }
                else
                {
                    ButtonList[1].interactable = false;
                }
            }
            else
            {
                PriceTag[2].text = 36000.ToString();
                PurchaseButton2.SetActive(false);
                PurchaseButton3.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The scale depends on the puzzle type: team previews are drawn at 0.625 and stadium and
    /// effect previews at 1.
    /// </summary>
    private void SetUnlockPuzzle(System.Collections.BitArray bitArray, ItemData itemData, PuzzleType puzzleType)
    {
        ItemTextBoxName.text = itemData.ItemName;
        float size = 0;
        Vector3 pos = new Vector3();
        if (puzzleType == PuzzleType.TEAM)
        {
            size = 0.625f;
            pos = Vector3.zero;
        }
        else if (puzzleType == PuzzleType.STADIUM)
        {
            size = 1f;
            pos = new Vector3(0, 10, 0);
        }
        else if (puzzleType == PuzzleType.EFFECT)
        {
            size = 1f;
            pos = Vector3.zero;
        }

        FullUnlockImage.sprite = itemGalleryData.ItemPreview;
        FullUnlockImage.SetNativeSize();
        FullUnlockImage.transform.localScale = new Vector3(size, size, size);
        // The full image stays hidden until ShowPieaces finishes the puzzle.
        FullUnlockImage.transform.parent.gameObject.SetActive(false);

        for (int i = 0; i < bitArray.Count; i++)
        {
            PreviewList[i].sprite = itemData.ItemPreview;
            PreviewList[i].SetNativeSize();
            PreviewList[i].transform.localScale = new Vector3(size, size, size);

            // Outline alpha goes back to 1 because completing a puzzle fades the outlines to 0.
            OutlineList[i].color = new Color(OutlineList[i].color.r, OutlineList[i].color.g, OutlineList[i].color.b, 1.0f);
            BlackList[i].sprite = BlackSpriteList[i];

            // Locked pieces show their black cover. Unlocked pieces show their masking image,
            // which ShowPieaces also turns on when it reveals a piece.
            if (bitArray[i] == false)
            {
                BlackList[i].gameObject.SetActive(true);
                MaskingList[i].gameObject.SetActive(false);
                BlackList[i].sprite = BlackSpriteList[i];
            }
            else
            {
                BlackList[i].gameObject.SetActive(false);
                MaskingList[i].gameObject.SetActive(true);
            }
        }
    }

    public void OnBack()
    {
        if (Time.time > AntiSpamTimer)
        {
            AntiSpamTimer = Time.time + 1f;
            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            invAndSlotMenu.isBackButton = true;
            invAndSlotMenu.Load(MenuPage.INVENTORY_MENU);
        }
    }

    /// <summary>
    /// Returns to single-piece mode. It acts only when no single piece is selected, which means a
    /// multi-piece mode is on or nothing was picked.
    /// </summary>
    public void SinglePieces()
    {
        if (isTransiting == false)
        {
            if (!Completed)
            {
                if (SelectedIndex == -1)
                {
                    // Calling the current mode's method again only plays the click sound: its flag
                    // is already set, so it adds no pieces and keeps its highlight.
                    if (isUnlockAll)
                    {
                        HighlightAll();
                    }
                    else if (isUnlockRemaining)
                    {
                        UnlockRemaining();
                    }
                    else
                    {
                        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
                    }

                    if (isUnlockRemaining == true || isUnlockAll == true)
                    {
                        // Clears the multi-piece highlight from every locked piece before one
                        // piece is highlighted again.
                        for (int j = 0; j < bitArray.Count; j++)
                        {
                            if (bitArray[j] == false)
                            {
                                BlackList[j].sprite = BlackSpriteList[j];
                            }
                        }
                        isUnlockRemaining = false;
                        isUnlockAll = false;
                    }
                    for (int i = 0; i < bitArray.Count; i++)
                    {
                        if (bitArray[i] == false)
                        {
                            BlackList[i].sprite = HighlightSpriteList[i];
                            SelectedIndex = i;
                            break;
                        }
                    }

                    Heighlight1.SetActive(true);
                    Heighlight2.SetActive(false);
                    Heighlight3.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Taps on unlocked pieces are ignored. A tapped locked piece becomes the single selection, and
    /// the previous one loses its highlight.
    /// </summary>
    public void PiecesPressed(int index)
    {
        if (bitArray[index] == false)
        {
            // A tap in a multi-piece mode goes back to single mode first.
            if (isUnlockAll || isUnlockRemaining)
            {
                SinglePieces();
            }
            GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            if (SelectedIndex != index)
            {
                if (SelectedIndex != -1)
                {
                    BlackList[SelectedIndex].sprite = BlackSpriteList[SelectedIndex];
                }
                BlackList[index].sprite = HighlightSpriteList[index];
                SelectedIndex = index;

                NextButton.SetActive(true);

            }
        }
    }

    /// <summary>
    /// Highlights every locked piece and adds each to SelectedList. The flag test stops a second
    /// call from adding them twice.
    /// </summary>
    public void UnlockRemaining()
    {
        if (isTransiting == false)
        {
            GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            if (!Completed)
            {
                for (int i = 0; i < bitArray.Count; i++)
                {
                    if (bitArray[i] == false && isUnlockRemaining == false)
                    {
                        BlackList[i].sprite = HighlightSpriteList[i];
                        SelectedList.Add(i);
                    }
                }
                // The highlight switch also runs when the flag is set but Heighlight2 is hidden.
                if (isUnlockRemaining == false || Heighlight2.activeSelf == false)
                {
                    NextButton.SetActive(true);
                    Heighlight1.SetActive(false);
                    Heighlight2.SetActive(true);
                    Heighlight3.SetActive(false);
                }
                SelectedIndex = -1;
                isUnlockRemaining = true;
            }
        }
    }

    /// <summary>
    /// Works like UnlockRemaining but sets the all-pieces flag and shows Heighlight3.
    /// </summary>
    public void HighlightAll()
    {
        if (isTransiting == false)
        {
            GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            if (!Completed)
            {
                for (int i = 0; i < bitArray.Count; i++)
                {
                    if (bitArray[i] == false && isUnlockAll == false)
                    {
                        BlackList[i].sprite = HighlightSpriteList[i];
                        SelectedList.Add(i);
                    }
                }
                if (isUnlockAll == false || Heighlight3.activeSelf == false)
                {
                    Heighlight1.SetActive(false);
                    NextButton.SetActive(true);
                    Heighlight2.SetActive(false);
                    Heighlight3.SetActive(true);
                }

                SelectedIndex = -1;
                isUnlockAll = true;
            }
        }
    }

    /// <summary>
    /// The price computed here is only shown in the confirmation text. Purchase charges each mode's
    /// amount again itself.
    /// </summary>
    public void OnNext()
    {
        int price = 0;

        if (isUnlockAll)
        {
            price = 36000;
        }
        else if (isUnlockRemaining)
        {
            price = 8000 * Pieceslocked;
        }
        else
        {
            price = 10000;
        }

        var e = MessageBox.ShowMessageYesNo(canvas, "Buy Puzzle", "Are you sure you want to make this purchase at the price of " + price + " Coins?", (MessageEvent _event) => { Purchase(_event); }, (MessageEvent _event) => { MessageBox.Close(_event); Singleton<BackNavigation>.Instance.RemoveEvent(); });
        // Registers a back-navigation handler so the device back action closes the box. Each close
        // path removes it again.
        Singleton<BackNavigation>.Instance.RegisterEvent(() =>
        {
            MessageBox.Close(e);
            Singleton<BackNavigation>.Instance.RemoveEvent();
        });
    }


    /// <summary>
    /// Closes the confirmation box and rebuilds SelectedList from scratch. The multi-piece modes
    /// deduct coins, set Completed, unlock the whole item and select every locked piece. Single
    /// mode selects only SelectedIndex. isPay records whether DeductCoins succeeded.
    /// </summary>
    private void Purchase(MessageEvent _event)
    {
        MessageBox.Close(_event);
        Singleton<BackNavigation>.Instance.RemoveEvent();
        SelectedList = new List<int>();
        isPay = false;
        if (isUnlockAll)
        {
            if (Singleton<RewardSystem>.Instance.DeductCoins(36000))
            {
                unlockSoundEffect = UISoundEffect.UNLOCK_FULLPIECES;
                StatisticsManager.Instance.LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent.All);

                isPay = true;
                Heighlight3.SetActive(false);
                // The flag is true in this branch, so Completed becomes true and ShowPieaces takes
                // its full-reveal path.
                Completed = isUnlockAll;
                isUnlockAll = false;
                unlockSystem.UnlockItem(itemGalleryData.Type, itemGalleryData.ItemID);

                for (int i = 0; i < bitArray.Count; i++)
                {
                    if (bitArray[i] == false)
                    {
                        SelectedList.Add(i);
                    }
                }
            }
        }
        else if (isUnlockRemaining)
        {
            if (Singleton<RewardSystem>.Instance.DeductCoins(8000 * Pieceslocked))
            {
                unlockSoundEffect = UISoundEffect.UNLOCK_FULLPIECES;
                StatisticsManager.Instance.LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent.Remaining);

                isPay = true;
                Heighlight2.SetActive(false);
                Completed = isUnlockRemaining;
                isUnlockRemaining = false;

                unlockSystem.UnlockItem(itemGalleryData.Type, itemGalleryData.ItemID);

                for (int i = 0; i < bitArray.Count; i++)
                {
                    if (bitArray[i] == false)
                    {
                        SelectedList.Add(i);
                    }
                }
            }
        }
        else
        {
            if (Singleton<RewardSystem>.Instance.DeductCoins(10000))
            {
                unlockSoundEffect = UISoundEffect.UNLOCK_ONEPIECE;
                StatisticsManager.Instance.LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent.Piece);

                // SelectedIndex stays set, so ShowPieaces also records this single piece with the
                // unlock system.
                SelectedList.Add(SelectedIndex);
                isPay = true;
            }
        }
        if (isPay)
        {
            GrayScreen.SetActive(true);
            NextButton.SetActive(false);
            StartCoroutine(ShowPieaces(0.15f));
        }
        else
        {
            // When coins fall short, a second box offers the shop, and the back handler is
            // registered again for it.
            var e = MessageBox.ShowMessageYesNo(canvas, "Insufficient Coins", "Not enough coins. Get more coins?", (MessageEvent buyCoinEvent) => { OpenShop(buyCoinEvent); }, (MessageEvent buyCoinEvent) => { CloseMessageBox(buyCoinEvent); });
            Singleton<BackNavigation>.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(e);
                Singleton<BackNavigation>.Instance.RemoveEvent();
            });
           
        }
        // The coin display is refreshed whether or not the purchase went through.
        CoinUISystem.Instance.SetCoinValue(Singleton<RewardSystem>.Instance.RealCoinsCount, null);
    }


    /// <summary>
    /// Removes the back handler registered with the insufficient-coins box before opening the shop
    /// and closing the box.
    /// </summary>
    public void OpenShop(MessageEvent e)
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, "UISFX");
        CoinUISystem.Instance.ShowShop();
        MessageBox.Close(e);
    }
    public void CloseMessageBox(MessageEvent e)
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, "UISFX");
        MessageBox.Close(e);
    }

    /// <summary>
    /// LastPieceLeft is read before the item is reloaded below, so it reflects the state before
    /// this purchase. Each selected piece takes one waitingTime step. With 0.15 s and three pieces,
    /// the reveal lasts about 0.45 s, plus a final 0.15 s wait.
    /// </summary>
    private IEnumerator ShowPieaces(float waitingTime)
    {
        bool LastPieceLeft = itemGalleryData.LastPieceLeft;
        isTransiting = true;
        onBackButton.interactable = false;
        for (int i = 0; i < SelectedList.Count; i++)
        {
            MaskingList[SelectedList[i]].gameObject.SetActive(true);
            // The mask and outline start at zero scale so the spring tween grows them to full
            // size.
            MaskingList[SelectedList[i]].gameObject.transform.localScale = Vector3.zero;
            OutlineList[SelectedList[i]].gameObject.transform.localScale = Vector3.zero;

            LeanTween.scale(MaskingList[SelectedList[i]].gameObject, Vector3.one, waitingTime).setEase(LeanTweenType.easeSpring);
            LeanTween.scale(OutlineList[SelectedList[i]].gameObject, Vector3.one, waitingTime).setEase(LeanTweenType.easeSpring);
            if (this.unlockSoundEffect == UISoundEffect.UNLOCK_ONEPIECE)
            {
                GameAudio.Instance.Play(UISoundEffect.UNLOCK_ONEPIECE, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            }
            else
            {
                GameAudio.Instance.Play(UISoundEffect.UNLOCK_FULLPIECES, 0.1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            }
            yield return new WaitForSeconds(waitingTime);
            BlackList[SelectedList[i]].sprite = BlackSpriteList[SelectedList[i]];
            // The bit is set only after the wait, so the piece counts as unlocked once its
            // animation has played.
            bitArray[SelectedList[i]] = true;


        }
        if (SelectedIndex != -1)
        {
            unlockSystem.UnlockItem(itemGalleryData.Type, itemGalleryData.ItemID, SelectedIndex);
        }

        // Reloaded from the database so that CheckPrice counts locked pieces with this purchase
        // included.
        itemGalleryData = itemDataBase.GetItem(itemGalleryData.Type, itemGalleryData.ItemID);

        // Finishing the last piece or buying the rest shows the full image, fades the outlines and
        // disables every purchase button.
        if (LastPieceLeft == true || Completed == true)
        {
            for (int i = 0; i < 9; i++)
            {
                MaskingList[i].gameObject.SetActive(false);
                BlackList[i].gameObject.SetActive(false);
                FullUnlockImage.transform.parent.gameObject.SetActive(true);
                LeanTween.alpha(OutlineList[i].rectTransform, 0, 0.25f);
                Completed = true;
            }
            for (int i = 0; i < ButtonList.Count; i++)
            {
                ButtonList[i].interactable = false;
            }
            Heighlight1.SetActive(false);
        }
        else
        {
            CheckPrice();
        }
        yield return new WaitForSeconds(waitingTime);
        SelectedIndex = -1;

        // Still in single-piece mode means pieces remain, so the next locked piece is selected
        // automatically.
        if (Heighlight1.activeSelf == true)
        {
            for (int i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i] == false)
                {
                    BlackList[i].sprite = HighlightSpriteList[i];
                    SelectedIndex = i;
                    break;
                }
            }
            NextButton.SetActive(true);
        }
        onBackButton.interactable = true;
        isTransiting = false;
        GrayScreen.SetActive(false);

    }
}
