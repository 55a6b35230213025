/*
 * Holds the game's coin reward and price constants and changes the coin balance stored in
 * GameDataManager's game progress, saving progress after each change. lastInvalidatedCoinsCount is
 * a snapshot of the balance. It is taken on Awake and whenever InvalidateCoinsCount is called, so
 * it can lag behind RealCoinsCount.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class RewardSystem : Singleton<RewardSystem> {

    #region game related
    public const int SLOT_MACHINE_PER_SPIN = 500;

    public const int PUZZLE_UNLOCK_SINGLE_PIECE = 10000;
    public const int PUZZLE_UNLOCK_REMAINING_PER_PIECE = 8000;
    public const int PUZZLE_UNLOCK_FULLSET_PER_PIECE = 4000;

    public const int TRY_OUT_TEAM = 8000;
    public const int TRY_OUT_STADIUM = 7000;
    public const int TRY_OUT_EFFECT = 5000;

    public const int GAME_LOSE_BASE = 100;
    public const int GAME_LOSE_ADDITIONAL = 25;

    public const int GAME_WIN_BASE = 500;
    public const int GAME_WIN_ADDITIONAL = 250;

    public const int STORY_MODE_WIN = 1000;

    public const int SHOP_REWARDED_VIDEO = 800;

    public const int NEW_PLAYER_REWARD = 1000;
    public const int DAILY_REWARD = 300;

    public const int MIN_COINS_TIRRGER_FREE_COIN = 1000;
    #endregion game related

    private int lastInvalidatedCoinsCount;

    private const int MAX_COIN_COUNT = 9999999;

    // Use this for initialization
    private void Awake()
    {
        base.Awake();
        InvalidateCoinsCount();
    }

    public int LastInvalidatedCoinsCount { get { return lastInvalidatedCoinsCount; } }

    public int RealCoinsCount
    {
        get { return GameDataManager.Instance.GameProgress.Coins; }
    }

    public void InvalidateCoinsCount()
    {
        lastInvalidatedCoinsCount = RealCoinsCount;
    }
    
    public void AddCoins(int value)
    {
        // Clamped at MAX_COIN_COUNT: 9,800,000 plus 368,000 stores 9,999,999.
        GameDataManager.Instance.GameProgress.Coins = Mathf.Min(MAX_COIN_COUNT, GameDataManager.Instance.GameProgress.Coins + value);
        GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
    }

    public bool DeductCoins(int value)
    {
        // When the balance is short, nothing is deducted or saved and false is returned; e.g. 400
        // coins cannot pay for a 500-coin spin.
        if (RealCoinsCount >= value)
        {
            GameDataManager.Instance.GameProgress.Coins -= value;
            GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
            return true;
        }
        return false;
    }
}
