/*
 * Runs the slot machine screen. Initialization wires the lever, the reels and the puzzle animation
 * together. The lever's final pull spins every reel and draws a prize from unlockSystem, and each
 * reel fills the slots it creates with piece prefabs. The first reel slot created at MoveSlot 3
 * after that pull shows the prize. When a reel settles while the lever is locked, the result
 * animation and the achievement check play. The item database, menu and team setters must run
 * before Initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public class SlotMechine : MonoBehaviour
{
/// <summary>
/// Used only for the cost label; the coin deduction uses SlotMechineStick's own constant of the
/// same value.
/// </summary>
private const int CHANCE_COST = 500;
/// <summary>
/// Below this coin count, a rewarded-video offer can appear after a result.
/// </summary>
private const int MIN_COINS_THRESHOLD = 1000;

public bool IsDoneSlotting = true;
public GameObject SlotTemplate;
public GameObject UiTemplate;
public List<string> CombineIdList;
public List<SlotMechineScrolling> slotScrollingList;
public List<GameObject> PiecesPrefabList;
public List<Sprite> SpriteList;
public MainMenuScript mainMenu;
public SlotMechineStick stick;
public PuzzleAnima puzzleAnimation;
public GameObject PieceBoard;
public UnlockSystem unlockSystem;

public Text SlotMachineCost;
private TeamDatabase teamDatabase;
/// <summary>
/// Seconds between speed nudges while the lever is held; timer counts down toward it in OnPull.
/// </summary>
private float CoolDownTimer = .5f;
private float timer;
private bool isPull;
/// <summary>
/// Prize chosen by LuckyDraw on the final pull. It is read when the winning slot is created and
/// again when rolling ends.
/// </summary>
private ItemData LuckyDrawPiece;

/// <summary>
/// Prefab index of the winning piece, also used as the child index on PieceBoard.
/// </summary>
private int PieceIndex;

private Sprite PiecePreview;

List<int> SampleStoreage = new List<int>();

public FreeCoins FreeCoinsScript;

private ItemDatabase itemDatabase;

public ItemDatabase SetItemDataBase { set { itemDatabase = value; } }

public MainMenuScript SetMainMenuScript { set { mainMenu = value; } }

public TeamDatabase SetTeamDatabase { set { teamDatabase = value; } }

public void Initialization()
{
    // Needs itemDatabase to be set, or this first call fails.
    unlockSystem.Init(itemDatabase);
    SlotMachineCost.text = CHANCE_COST.ToString();

    // One ID list of coin, effect, stadium and team items; each reel copies and shuffles it in
    // SetSlotIDList.
    CombineIdList = new List<string>();
    CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.CoinItem));
    CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.EffectItem));
    CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.StadiumItem));
    CombineIdList.AddRange(itemDatabase.GetItemIDList(ItemType.TeamItem));
    stick.OnPull += OnPull;
    puzzleAnimation.OnComplete += OnDoneSlotting;
    // When the puzzle animation completes, the machine is marked done and then the free-coins
    // offer is checked.
    puzzleAnimation.OnComplete+= CheckForFreeCoins;
    foreach (var item in slotScrollingList)
    {
        item.SetSlotIDList(CombineIdList);
        item.UiTemplate = UiTemplate;
        item.SlotTemplate = SlotTemplate;
        item.OnCreate += OnCreate;
        item.OnCurrent += OnDoneRolling;
        item.uiScrolling.onScrolling += ScrollingSoundEffect;

        item.Initialization();
    }
}

public void OnDoneSlotting(bool isDone)
{
    IsDoneSlotting = isDone;
}

public void OnBack()
{
    GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
    GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.15f, GameDataManager.Instance.GameData.AudioChannelUISFX);
    mainMenu.Load(MenuPage.MAIN);
}

public void ScrollingSoundEffect()
{
    GameAudio.Instance.Play(UISoundEffect.SLOTMACHINE_ROLL, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
}

/// <summary>
/// Called by a reel for each slot it creates. Only the slot created at MoveSlot 3 while isPull is
/// set gets the drawn prize. Clearing isPull there means only the first such slot gets it, and
/// every other slot shows a random item.
/// </summary>
public void OnCreate(UiScrollEvent ui, string ID, SlotMechineScrolling ss)
{
    ItemData data = null;
    Image img = null;
    // Shadows the field and is copied to it only in the prize branch.
    int PieceIndex = 0;
    GameObject go = null;

    if (ss.uiScrolling.MoveSlot == 3 && isPull)
    {
        // This slows the final move of this reel. OnDoneRolling sets every reel back to 0.5.
        ss.uiScrolling.MaxTransitionTime = 1;
        data = LuckyDrawPiece;
        if (data.Type == ItemType.CoinItem)
        {
            // Coin items use prefab 9, whose image can be anywhere beneath it; other prefabs keep
            // their image under child 0's child 1.
            go = GameObject.Instantiate (PiecesPrefabList [9]);
            img = go.GetComponentInChildren<Image> ();
        }
        else
        {
            PieceIndex = LuckyDrawPiece.PieceIndex;
            go = GameObject.Instantiate (PiecesPrefabList [PieceIndex]);
            img = go.transform.GetChild (0).GetChild (1).GetComponentInChildren<Image> ();
        }
        go.transform.SetParent (ui.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        img.sprite = data.ItemPreview;
        isPull = false;
        this.PieceIndex = PieceIndex;
        PiecePreview = img.sprite;
    }
    else
    {
        data = RandomAssignPieces();
        if (data.Type == ItemType.CoinItem)
        {
            go = GameObject.Instantiate (PiecesPrefabList [9]);
            img = go.GetComponentInChildren<Image> ();
        }
        else
        {
            // The integer Random.Range excludes its upper bound, so random pieces never use the
            // last prefab in the list.
            PieceIndex = UnityEngine.Random.Range (0, PiecesPrefabList.Count - 1);
            go = GameObject.Instantiate (PiecesPrefabList [PieceIndex]);
            img = go.transform.GetChild (0).GetChild (1).GetComponentInChildren<Image> ();
        }
        
        go.transform.SetParent (ui.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        img.sprite = data.ItemPreview;
    }

    // Sizes the image to its sprite, then scales it by type: 1 for effect and stadium, 0.625 for
    // team, 0.45 for coin.
    if (data.Type == ItemType.EffectItem)
    {
        img.SetNativeSize();
        img.gameObject.transform.localScale = Vector3.one;
    }
    else if (data.Type == ItemType.StadiumItem)
    {
        img.SetNativeSize();
        img.gameObject.transform.localScale = Vector3.one;
    }
    else if (data.Type == ItemType.TeamItem)
    {
        img.SetNativeSize();
        img.gameObject.transform.localScale = new Vector3(0.625f, 0.625f, 0.625f);
    }
    else if (data.Type == ItemType.CoinItem)
    {
        img.SetNativeSize();
        img.gameObject.transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
    }
}

public ItemData RandomAssignPieces()
{
    // Casts 0 to 3 straight to ItemType, so the chosen type follows the enum's numeric values. An
    // empty ID list makes Range(0,0) return 0, and the index then throws.
    int InventoryType = UnityEngine.Random.Range(0, 4);
    List<string> InventoryID = itemDatabase.GetItemIDList((ItemType)InventoryType);
    int RandPieces = UnityEngine.Random.Range(0,InventoryID.Count);
    ItemData result = itemDatabase.GetItem((ItemType)InventoryType, InventoryID[RandPieces]);
    return result;
}


/// <summary>
/// Each reel invokes this when it settles. Only while the lever is locked after a final pull does
/// it reset reel speed and play the result. It then unlocks the lever, so the other reels settling
/// in the same spin skip the result.
/// </summary>
public void OnDoneRolling(UiScrollEvent uiEvent)
{
    if (!stick.IsAbleToPull)
    {
        foreach (var item in slotScrollingList)
        {
            item.uiScrolling.MaxTransitionTime = 0.5f;
        }
        List<bool> HasReceivedList = new List<bool>();
        BitArray ReceiveArr = LuckyDrawPiece.PiecesProgress;
        if (LuckyDrawPiece.Type != ItemType.CoinItem)
        {
            // Non-coin prizes fly to their slot on PieceBoard, then show a banner picked by the
            // draw result after 1.7 s.
            puzzleAnimation.SetPuzzle(uiEvent.gameObject, ReceiveArr, PiecePreview, LuckyDrawPiece.Type, 0.5f);
            StartCoroutine(puzzleAnimation.StorePuzzle(PieceBoard.transform.GetChild(PieceIndex).GetComponent<RectTransform>().anchoredPosition3D, 1, 0.5f));
            if (LuckyDrawPiece.Result == ItemResult.Completed)
            {
                if (LuckyDrawPiece.Type == ItemType.TeamItem)
                {
                    StartCoroutine(puzzleAnimation.StorePuzzleComplete(PieceIndex, 1.7f, "New Team!"));    
                }
                else if (LuckyDrawPiece.Type == ItemType.EffectItem)
                {
                    StartCoroutine(puzzleAnimation.StorePuzzleComplete(PieceIndex, 1.7f, "New Ball Effect!"));    
                }
                else if (LuckyDrawPiece.Type == ItemType.StadiumItem)
                {
                    StartCoroutine(puzzleAnimation.StorePuzzleComplete(PieceIndex, 1.7f, "New Stadium!"));    
                }
            }
            else if (LuckyDrawPiece.Result == ItemResult.Failed)
            {
                StartCoroutine(puzzleAnimation.StorePuzzleFail(1.7f, 0.5f, "Try Again!"));
            }
            else if (LuckyDrawPiece.Result == ItemResult.Earned)
            {
                StartCoroutine (puzzleAnimation.StorePuzzleSuccess (PieceIndex,1.7f, "Great!"));
            }
        }
        else
        {
            // Coin prizes show the ItemProgress amount, or a fail message when it is zero or less.
            if (LuckyDrawPiece.ItemProgress > 0)
            {
                puzzleAnimation.GetCoinAnimation (uiEvent.gameObject, 0.5f, "" + LuckyDrawPiece.ItemProgress + " Coins");
            }
            else
            {
                puzzleAnimation.GetFailAnimation (uiEvent.gameObject, 0.5f, "Try Again!");
            }
        }

        // Waits 1.8 s, just past the 1.7 s banner delays, before unlocking achievements.
        StartCoroutine(DelayCheckForAchievement(1.8f, LuckyDrawPiece.Type, LuckyDrawPiece.ItemID));
    }
    stick.IsAbleToPull = true;
}

private IEnumerator DelayCheckForAchievement(float DelayTime, ItemType itemType, string itemID)
{
    yield return new WaitForSeconds (DelayTime);
    unlockSystem.UnlockAchievement(itemType, itemID);    
}

/// <summary>
/// Shows the offer only if it is hidden, the player has under 1000 coins and a rewarded video is
/// cached. The bool parameter matches the OnComplete signature and is ignored.
/// </summary>
public void CheckForFreeCoins(bool isDone = true)
{
    if(!FreeCoinsScript.gameObject.activeSelf)
    {
        if(RewardSystem.Instance.RealCoinsCount < MIN_COINS_THRESHOLD)
        {
            if(AdManager.Instance.HasCachedAd(AdType.RewardedVideo))
            {
                FreeCoinsScript.gameObject.SetActive(true);
                FreeCoinsScript.Reset();
            }
        }
    }
}

/// <summary>
/// A non-final call nudges the reels every CoolDownTimer seconds with speeds 15, 25, 35 and so on,
/// one per reel. The final call spins every reel at 20, locks the lever, draws the prize and sets
/// isPull for OnCreate.
/// </summary>
public void OnPull(bool isFinal)
{
    // Marks the machine busy on every call, including non-final ones.
    OnDoneSlotting(false);
    if (!isFinal)
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            timer = CoolDownTimer;
            int allSpeed = 5;
            foreach (var item in slotScrollingList)
            {
                allSpeed += 10;
                item.uiScrolling.KeyTriggerInput(1, 1 * allSpeed);
            }
        }
    }
    else
    {
        int allSpeed = 20;
        stick.IsAbleToPull = false;
        foreach (var item in slotScrollingList)
        {
            item.uiScrolling.KeyTriggerInput(1, 1 * allSpeed);
        }
        LuckyDrawPiece = unlockSystem.LuckyDraw();
        isPull = true;
    }
}
}
