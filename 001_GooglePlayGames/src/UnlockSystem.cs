using UnityEngine;
using System.Collections;
using Galretix.Framework.Util;
using Galretix.Framework.Resources;
using System.Collections.Generic;

/// <summary>
/// Draws lucky-draw rewards and records unlocked puzzle pieces. Call Init with an ItemDatabase
/// before LuckyDraw or UnlockItem. Without it they log an error and do nothing.
/// </summary>
public class UnlockSystem : MonoBehaviour
{

	private ItemDatabase itemDatabase;
	/// <summary>
	/// These are cumulative upper bounds on Random.value, not odds per band. Team gets 0.33,
	/// stadium 0.62 - 0.33 = 0.29, effect 0.23, C1 0.06, C2 0.06 and C3 the remaining 0.03.
	/// </summary>
	private float unlockStat1 = 0.33f;		// 33%		Team Item
	private float unlockStat2 = 0.62f;		// 62%		Stadium Item
	private float unlockStat3 =	0.85f;		// 85%		Effect Item
	private float unlockStat4 =	0.91f;		// 91%		Coin 1
	private float unlockStat5 = 0.97f;		// 97%      Coin 2
//	1 - 0.97? roughly 3% for coin 3

	private float unlock2ndStat1 = 0.2f;		// 20%		Coin 1
	/// <summary>
	/// Second-draw bounds are also cumulative. C4 gets 0.2, C5 0.29 and C3 0.11; the remaining 0.4
	/// returns the repeated item.
	/// </summary>
	private float unlock2ndStat2 = 0.49f;		// 49%		Coin 2
	private float unlock2ndStat3 = 0.6f;		// 60%		Coin 3

	public UnlockSystem ()
	{

	}

	public void Init(ItemDatabase itemDatabase)
	{
		this.itemDatabase = itemDatabase;

	}

	/// <summary>
	/// Returns null if Init was not called. Otherwise it returns a coin result, or a team, stadium
	/// or effect item that is neither unlocked by default nor IAP. A new piece is already saved
	/// when it returns.
	/// </summary>
	public ItemData LuckyDraw()
	{
		ItemData drawItem = null;

		// error assertion
		if (itemDatabase == null) 
		{
			Debug.LogError ("Unlock System: Unable to load ItemDatabase, please proceed Init first before proceeding");
			return drawItem;
		}

		float randomness = 0;

		// Redraws until the result is a coin or a drawable item. Each pass has at least a 0.15
		// chance of landing in a coin band, so the loop ends even if every item of a type is
		// default or IAP.
		do
		{
			randomness = Random.value;

			if (randomness < unlockStat1) 
			{
				drawItem = GetDrawItem (ItemType.TeamItem);
			} 
			else if (randomness > unlockStat1 && randomness < unlockStat2) 
			{
				drawItem = GetDrawItem (ItemType.StadiumItem);
			} 
			else if (randomness > unlockStat2 && randomness < unlockStat3) 
			{
				drawItem = GetDrawItem (ItemType.EffectItem);
			} 
			else if (randomness > unlockStat3 && randomness < unlockStat4) 
			{
				drawItem = GetDrawCoin ("C1");
			} 
			else if (randomness > unlockStat4 && randomness < unlockStat5) 
			{
				drawItem = GetDrawCoin ("C2");
			} 
			else 
			{
				drawItem = GetDrawCoin ("C3");
			}

			// UnlockItem skips default and IAP items, so they give nothing and force another pass.
			if (drawItem.UnlockDefault || drawItem.IAP) {
				if (drawItem.Type != ItemType.CoinItem) {
					Debug.Log ("Ignore item that unlock by default: " + drawItem.ItemID + ", " + drawItem.ItemName + ", " + drawItem.Type);
				}
			}
		}
		while((drawItem.UnlockDefault || drawItem.IAP) && drawItem.Type != ItemType.CoinItem);		// loop until valid item or coin

		return drawItem;
	}

	/// <summary>
	/// Reports the stored unlocked-items count for the type as it is at call time. Record the
	/// unlock before calling this.
	/// </summary>
	public void UnlockAchievement(ItemType itemType, string itemID)
	{
		ItemData item = itemDatabase.GetItem (itemType, itemID);

		if (!item.UnlockDefault) 
		{
			AchievementSystem.Instance.ItemUnlocked (GameDataManager.Instance.GameProgress.UnlockItemsCount[(int)itemType], itemType);
		} else {
			Debug.LogWarning("UnlockSystem: Unable to unlock achievement for default item");
		}
	}

	/// <summary>
	/// Unlocks every piece of the item at once. Items unlocked by default are left untouched.
	/// </summary>
	public void UnlockItem(ItemType itemType, string itemID)
	{
		// error assertion
		if (itemDatabase == null) 
		{
			Debug.LogError ("Unlock System: Unable to load ItemDatabase, please proceed Init first before proceeding");
			return;
		}

		ItemData item = itemDatabase.GetItem (itemType, itemID);

		if (!item.UnlockDefault) {
			ItemProgressData progressData = GameDataManager.Instance.GameProgress.ItemProgress [(int)itemType];

			int counter = 0;

			BitArray piecesProgressArray = item.PiecesProgress;

			// Only pieces still locked are counted and logged, so the totals grow by the pieces
			// actually gained.
			for (int i = 0; i < piecesProgressArray.Count; i++) 
			{
				if (!piecesProgressArray [i]) 
				{
					counter++;

					// log unlock puzzle event
					StatisticsManager.Instance.LogPuzzleUnlockEvent (item.ItemID, i, GameDataManager.Instance.GameData.CurrentMenuPage);
				}
			}

			progressData [itemID] = ItemData.MaxItemProgress; // unlock all pieces for this current team

			// is not IAP, and has pieces still locked
			if (!item.IAP && counter > 0)
			{
				// IAP items still receive full progress above, but both counters stay unchanged
				// for them, as they do for an item already complete.
				GameDataManager.Instance.GameProgress.UnlockPiecesCount [(int)itemType] += counter;
				GameDataManager.Instance.GameProgress.UnlockItemsCount [(int)itemType] += 1; 
			}

			// Saves only after the counters change, so a single save holds progress and counts
			// together.
			GameDataManager.Instance.Save (GameDataType.GAME_PROGRESS);

			if (Debug.isDebugBuild)
				Debug.Log ("UnlockSystem: Saving " + itemID + " as " + itemType + ", progress value as " + progressData [itemID]);
		}
	}

	/// <summary>
	/// Unlocks one chosen piece. The piece must pass CheckValidPiece, and IAP items are refused.
	/// </summary>
	public void UnlockItem(ItemType itemType, string itemID, int targetPiece)		// unlock base on target piece
	{
		// error assertion
		if (itemDatabase == null) 
		{
			Debug.LogError ("Unlock System: Unable to load ItemDatabase, please proceed Init first before proceeding");
			return;
		}

		if (!ItemData.CheckValidPiece (targetPiece)) 
		{
			Debug.LogError ("UnlockSystem: Invalid target piece assigned. Please make sure the value within 0 to 8");
		} 
		else 
		{
			// check valid second draw
			ItemData validItem = itemDatabase.GetItem (itemType, itemID);

			if (validItem.IAP) 
			{
				Debug.LogError ("UnlockSystem: IAP item doens't allowed to unlock some puzzle piece.");
				return;
			}

			// The private overload reads which piece to set from PieceIndex.
			validItem.PieceIndex = targetPiece;

			UnlockItem (validItem);
		}
	}

	/// <summary>
	/// Sets one piece and adds one to the pieces count. The items count grows only when
	/// LastPieceLeft is true. Default and IAP items, and a piece already set, are skipped.
	/// </summary>
	private void UnlockItem(ItemData item)
	{
		if (!item.UnlockDefault && !item.IAP && !item.PiecesProgress [item.PieceIndex]) 
		{
			ItemProgressData progressData = GameDataManager.Instance.GameProgress.ItemProgress [(int)item.Type];

			BitArray piecesProgressArray = item.PiecesProgress;
			// The bits are packed into the int stored as progress. BitConverter.ToInt32 needs
			// ToByteArray to return at least four bytes.
			piecesProgressArray [item.PieceIndex] = true;

			// mark unlocked piece
			int unlockItem = System.BitConverter.ToInt32 (piecesProgressArray.ToByteArray (), 0);

			// log unlock puzzle event
			StatisticsManager.Instance.LogPuzzleUnlockEvent (item.ItemID, item.PieceIndex, GameDataManager.Instance.GameData.CurrentMenuPage);

			progressData [item.ItemID] = unlockItem;

			GameDataManager.Instance.GameProgress.UnlockPiecesCount [(int)item.Type]++;

			// if unlock all piece, add unlock items count
			if (item.LastPieceLeft) 
			{
				GameDataManager.Instance.GameProgress.UnlockItemsCount [(int)item.Type]++;
			}

			GameDataManager.Instance.Save (GameDataType.GAME_PROGRESS);

			if (Debug.isDebugBuild)
				Debug.Log ("UnlockSystem: Saving " + item.ItemID + " as " + item.Type + ", progress value as " + progressData [item.ItemID]);
		}
	}

	/// <summary>
	/// Second draw for a repeated piece: returns a coin result, or the repeated item still marked
	/// Failed.
	/// </summary>
	private ItemData LuckyDraw2nd (ItemData repeatedItem)
	{
		ItemData item = null;

		float randomness = 0;

		randomness = Random.value;

		if (randomness < unlock2ndStat1) 
		{
			item = GetDrawCoin ("C4");
		} 
		else if (randomness > unlock2ndStat1 && randomness < unlock2ndStat2) 
		{
			item = GetDrawCoin ("C5");
		} 
		else if (randomness > unlock2ndStat2 && randomness < unlock2ndStat3) 
		{
			item = GetDrawCoin ("C3");
		} 
		else 
		{
			item = repeatedItem;			// return repeated item
		}
			
		return item;
	}

	/// <summary>
	/// Picks a random item of the type and a random piece. A new piece is unlocked and saved; an
	/// owned piece goes to the second draw.
	/// </summary>
	private ItemData GetDrawItem(ItemType drawType)
	{
		ItemData item = null;

		List <string> lstTeamID = itemDatabase.GetItemIDList (drawType);

		int indexItem = 0;

		// Integer Random.Range excludes its maximum, so 8 + 1 yields pieces 0 to 8.
		int randomPiece = Random.Range (0, 8 + 1);						// random pick an piece ( from 0 to 8)	( first draw )
		// The ID list must not be empty: Random.Range(0, 0) returns 0, and indexing an empty list
		// throws.
		indexItem = Random.Range (0, lstTeamID.Count);                  // random pick an item ( from IDList )	( first draw )

		item = itemDatabase.GetItem (drawType, lstTeamID [indexItem]);
		item.PieceIndex = randomPiece;

		// case 1: piece not unlock
		if (!item.PiecesProgress [randomPiece]) 
		{
			// case 1.1 - pick the item for last piece
			if (item.LastPieceLeft) {
				// Result is chosen before UnlockItem marks this piece.
				item.Result = ItemResult.Completed;
			} 
			// case 1.2 - still have a few pieces left
			else {
				item.Result = ItemResult.Earned;
			}
			// new unlock pieces, new reward
			UnlockItem (item);
		} 
		// case 2: piece had unlocked, random redraw
		else if (item.PiecesProgress [randomPiece]) 
		{
			item.Result = ItemResult.Failed;
			item = LuckyDraw2nd (item);
		} 

		return item;
	}

	/// <summary>
	/// A coin item's ItemProgress is its coin amount. A value of 0 gives Failed and adds no coins.
	/// </summary>
	private ItemData GetDrawCoin(string coinName)
	{
		ItemData item = null;

		item = itemDatabase.GetItem (ItemType.CoinItem, coinName);

		if (item.ItemProgress == 0) 		// no reward
		{
			item.Result = ItemResult.Failed;
		} 
		else 
		{
			item.Result = ItemResult.Earned;

			// update coin
			RewardSystem.Instance.AddCoins (item.ItemProgress);
		}
		return item;
	}
}
