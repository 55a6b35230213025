/*
 * Describes one collectible item as the game presents it: its identity, unlock progress and
 * try-out state. For non-coin items ItemProgress is a bitmask with one bit per collected piece,
 * and the item counts as unlocked once all MaxPieces bits are set. Coin items always count as
 * unlocked and carry their coin value in ItemProgress instead. The try-out properties read, update
 * and save the timer kept in GameDataManager's GameProgress, so reading them has side effects.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemData
{
    /// <summary>
    /// 0x1FF equals 511, nine bits set, which is the mask of a fully collected item.
    /// </summary>
    public static int MaxItemProgress = 0x1FF; //Total Bit include zero
    public static int MaxPieces = 9; //Actually also include zero which we will ignore that
    public static TimeSpan MaxTryOutTime = new TimeSpan(0, 30, 0); //30 Mins

    public string ItemID = string.Empty;
    public int ItemProgress = 0;

    private int pieceIndex = -1;
    private string itemName;
    private ItemType itemType;
    private float probability;
    private Sprite itemPreview;
    private ItemResult result;
    private bool isUnlockDefault;
    private bool isIAP;
    private string iapID;

    public ItemData(string itemID, string itemName, int itemProgress, ItemType itemType, bool unlockDefault, float probability, Sprite itemPreview, bool isIAP, string iapID)
    {
        this.itemName = itemName;
        this.ItemID = itemID;
        this.ItemProgress = itemProgress;
        this.itemType = itemType;
        this.isUnlockDefault = unlockDefault;
        this.probability = probability;
        this.itemPreview = itemPreview;
        this.isIAP = isIAP;
        this.iapID = iapID;
        // Default-unlocked items start with every piece set, whatever progress was passed in.
        if (this.isUnlockDefault && itemType != ItemType.CoinItem)
        {
            this.ItemProgress = MaxItemProgress;
        }
    }

    public string ItemName { get { return itemName; } }
    public System.Collections.BitArray PiecesProgress { get { return new System.Collections.BitArray(BitConverter.GetBytes(ItemProgress)) { Length = MaxPieces }; } }
    public ItemType Type { get { return itemType; } }
    public float Probability { get { return probability; } }
    public Sprite ItemPreview { get { return itemPreview; } }
    /// <summary>
    /// Starts at -1; the setter ignores values outside 0 to MaxPieces-1 and only logs them.
    /// </summary>
    public int PieceIndex
    {
        get
        {
            return pieceIndex;
        }
        set
        {
            if (CheckValidPiece(value))
            {
                pieceIndex = value;
            }
            else
            {
                Debug.LogError("ItemData: Invalid piece index assigned, please make sure the value between 0 to " + (MaxPieces - 1));
            }
        }
    }
    public bool Unlock
    {
        get
        {
            if (ItemProgress != MaxItemProgress && itemType != ItemType.CoinItem)
            {
                return false;
            }
            return true;
        }
    }
    public bool UnlockDefault { get { return this.isUnlockDefault; } }
    /// <summary>
    /// True when exactly one piece is missing, e.g. eight of nine bits set.
    /// </summary>
    public bool LastPieceLeft
    {
        get
        {
            int piecesOpen = 0;
            for (int i = 0; i < PiecesProgress.Count; ++i)
            {
                if (PiecesProgress[i])
                {
                    piecesOpen++;
                }
            }

            if (piecesOpen == MaxPieces - 1)
                return true;

            return false;
        }
    }
    public ItemResult Result { get { return result; } set { result = value; } }
    public bool IAP { get { return this.isIAP; } }
    public string IAPID { get { return this.iapID; } }
    public bool OnTryOut
    {
        get
        {
            TryOutProgressData tryOut = GameDataManager.Instance.GameProgress.TryOutProgress;
            TryOutData data = tryOut[ItemID];

            // Elapsed time since the recorded start; for an item never started Ticks is 0, so the
            // elapsed time counts from year 1 and the range check below fails.
            TimeSpan remaining = DateTime.UtcNow.Subtract(new DateTime(data.Ticks));

            //Double check here, worse case passing bough time during on screen of tryout and the game may apply that unless this case
            data.Durations += Math.Abs(Math.Abs(remaining.TotalSeconds) - data.Durations);

            //More secure again when process hack timepass during game that break the game
            if (!UnlockDefault && !IAP && !Unlock && remaining.TotalSeconds > 0 && remaining.TotalSeconds < MaxTryOutTime.TotalSeconds && data.Durations < MaxTryOutTime.TotalSeconds)
            {
                // While the try-out is active, the raised Durations is stored and progress is
                // saved on every read.
                tryOut[ItemID] = data;
                GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
                
                return true;
            }
            else
            {
                // An ended or disallowed try-out is removed from the save.
                if (GameDataManager.Instance.GameProgress.TryOutProgress.ContainsKey(ItemID))
                {
                    GameDataManager.Instance.GameProgress.TryOutProgress.Remove(ItemID);
                    GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
                }

                return false;
            }
        }
    }
    public TimeSpan TryOutRemaining
    {
        get
        {
            // Goes through OnTryOut, so this read can also save or clear the stored timer.
            if (OnTryOut)
            {
                TryOutProgressData tryOut = GameDataManager.Instance.GameProgress.TryOutProgress;
                TimeSpan remaining = DateTime.UtcNow.Subtract(new DateTime(tryOut[ItemID].Ticks));
                // E.g. a try-out started 10 minutes ago leaves 20 minutes of MaxTryOutTime.
                return (ItemData.MaxTryOutTime - remaining);
            }
            return TimeSpan.Zero;
        }
    }

    public static bool CheckValidPiece(int targetPiece)
    {
        return (targetPiece >= 0 && targetPiece < MaxPieces);
    }
}
