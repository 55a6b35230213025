/*
 * A Unity debug harness that binds keyboard keys to checks of the unlock and lucky-draw system,
 * the item database, saved game progress and try-out timers. Start adds a DatabaseManager to the
 * same GameObject, loads the item database and passes it to the inspector-assigned unlockSystem,
 * so the key handlers in Update rely on Start having run first. Counts from draws made with A
 * build up across presses and are never reset here. E prints them alongside each item's piece bits
 * and can append the report to a text file. Other keys read, write or clear PlayerPrefs and
 * GameProgress fields directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using Galretix.Framework;
using Galretix.Framework.Util;
using Galretix.Framework.Data;

public class TestUnlockSystem : MonoBehaviour
{

    /// <summary>
    /// Assigned in the inspector; Start calls Init on it before any key handler uses LuckyDraw or
    /// UnlockItem.
    /// </summary>
    public UnlockSystem unlockSystem;
    private DatabaseManager dbManager;

    /// <summary>
    /// Used only by the O and P keys to round-trip a dictionary through Serializer and PlayerPrefs.
    /// </summary>
    private Dictionary<string, int> testDict = new Dictionary<string, int>();
    private ItemData progressData;
    /// <summary>
    /// These counters and the failed counters below grow with every A press, so the E report shows
    /// totals since the component started.
    /// </summary>
    private int countCoinType1;
    private int countCoinType2;
    private int countCoinType3;
    private int countFailedTeam;
    private int countFailedStadium;
    private int countFailedEffect;
    /// <summary>
    /// When true, each E press appends the report to DrawReportSummary.txt instead of only logging
    /// it.
    /// </summary>
    private bool isWriteReport = true;

    // Use this for initialization
    void Start()
    {
        // The manager is created at runtime, and the item database must be loaded before it is
        // handed to Init on the next line.
        dbManager = this.gameObject.AddComponent<DatabaseManager>();
        dbManager.LoadDatabase(DatabaseType.ItemDatabase);
        unlockSystem.Init(dbManager.ItemDatabase);
        progressData = new ItemData("Test", "Test", 464, ItemType.TeamItem, false, 0, null, false, null);
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyUp is true only in the frame the key is released, so each press runs exactly 500
        // draws inside one frame.
        if (Input.GetKeyUp(KeyCode.A))
        {
            for (int i = 0; i < 500; i++)
            {
                ItemData itemData = unlockSystem.LuckyDraw();

                // The coin checks and the Failed check are independent, so one draw can raise both
                // a coin counter and a failed counter. A failed coin item adds to no failed
                // counter, because only three types are tested.
                if (itemData.ItemName == "coin-type1")
                    countCoinType1++;
                if (itemData.ItemName == "coin-type2")
                    countCoinType2++;
                if (itemData.ItemName == "coin-type3")
                    countCoinType3++;
                if (itemData.Result == ItemResult.Failed)
                {
                    if (itemData.Type == ItemType.TeamItem)
                        countFailedTeam++;
                    if (itemData.Type == ItemType.StadiumItem)
                        countFailedStadium++;
                    if (itemData.Type == ItemType.EffectItem)
                        countFailedEffect++;
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            // Reads the ItemDatabase component on this GameObject directly, while the other
            // handlers go through dbManager.ItemDatabase.
            ItemDatabase db = this.GetComponent<ItemDatabase>();



            List<string> teamIDList = db.GetItemIDList(ItemType.TeamItem);
            for (int i = 0; i < teamIDList.Count; i++)
            {
                ItemData data = db.GetItem(ItemType.TeamItem, teamIDList[i]);
                Debug.Log(i + ", Data:" + data.ItemID + ", " + data.ItemName + ", " + data.ItemProgress + ", " + data.Unlock);
                for (int j = 0; j < data.PiecesProgress.Count; j++)
                {
                    Debug.Log(data.PiecesProgress[j]);
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            List<string> coinIDList = dbManager.ItemDatabase.GetItemIDList(ItemType.CoinItem);
            for (int i = 0; i < coinIDList.Count; i++)
            {
                ItemData data = dbManager.ItemDatabase.GetItem(ItemType.CoinItem, coinIDList[i]);
                Debug.Log(coinIDList[i] + ", " + data.ItemName + ", " + data.ItemProgress);
            }
        }

        if (Input.GetKeyUp(KeyCode.Z))
        {
            // This wipes every PlayerPrefs key, including SAVE_DICT and GameProgressVersion
            // written elsewhere in this class.
            PlayerPrefs.DeleteAll();
            Debug.Log("Clear player pref");
        }

        if (Input.GetKeyUp(KeyCode.Q))
        {
            unlockSystem.UnlockItem(ItemType.TeamItem, "T1", 0);
            unlockSystem.UnlockItem(ItemType.StadiumItem, "S2", 1);
            unlockSystem.UnlockItem(ItemType.StadiumItem, "S1", 1);
            unlockSystem.UnlockItem(ItemType.TeamItem, "T2");
            unlockSystem.UnlockItem(ItemType.EffectItem, "E2", 5);
            // Setting E3 to 127 marks the low seven bits, which the E report shows as pieces 0
            // through 6, before piece slot 7 is unlocked below.
            GameDataManager.Instance.GameProgress.ItemProgress[(int)ItemType.EffectItem]["E3"] = 127;
            unlockSystem.UnlockItem(ItemType.EffectItem, "E3", 7);
        }

        if (Input.GetKeyUp(KeyCode.W))
        {
            unlockSystem.UnlockItem(ItemType.TeamItem, "T4", 6);
        }

        if (Input.GetKeyUp(KeyCode.E))
        {
            List<ItemProgressData> dataList = GameDataManager.Instance.GameProgress.ItemProgress;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < dataList.Count; i++)
            {
                ItemProgressData itemProgress = dataList[i];
                // Casting the list index to ItemType assumes ItemProgress is ordered the same way
                // as the enum.
                sb.AppendLine("=========Type: " + (ItemType)i);
                sb.AppendLine("Dict: " + itemProgress.Count);
                foreach (string key in itemProgress.Keys)
                {
                    // BitArray takes bit 0 from the lowest bit of the first byte. Cutting Length
                    // to 9 keeps the nine piece flags; for example, a value of 5 prints as 1, 0,
                    // 1, 0, 0, 0, 0, 0, 0.
                    BitArray bits = new BitArray(BitConverter.GetBytes(itemProgress[key]));
                    bits.Length = 9;

                    sb.AppendLine(key + ", " + itemProgress[key] + "; Pieces: " + ShowBitNumber(bits[0]) + ", " + ShowBitNumber(bits[1]) + ", " + ShowBitNumber(bits[2]) 
                    + ", " + ShowBitNumber(bits[3]) + ", " + ShowBitNumber(bits[4]) + ", " + ShowBitNumber(bits[5]) + ", "
                    + ShowBitNumber(bits[6]) + ", " + ShowBitNumber(bits[7]) + ", " + ShowBitNumber(bits[8]));
                }
            }

            sb.AppendLine("=========Type: CoinItem");
            sb.AppendLine("CoinType 1: " + countCoinType1);
            sb.AppendLine("CoinType 2: " + countCoinType2);
            sb.AppendLine("CoinType 3: " + countCoinType3);

            sb.AppendLine("=========Type: Failed Result");
            sb.AppendLine("Team: " + countFailedTeam);
            sb.AppendLine("Stadium: " + countFailedStadium);
            sb.AppendLine("Effect: " + countFailedEffect);

            Debug.Log(sb.ToString());


            if (isWriteReport)
            {
                string path = Application.streamingAssetsPath + "//";
                string fileName = "DrawReportSummary.txt";

                // CreateDirectory runs only when the folder is missing, and File.AppendText
                // creates the file if needed, so repeated presses stack reports in one file.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                using (StreamWriter sw = File.AppendText(path + fileName))
                { 
                    sw.WriteLine(sb.ToString());
                }
            }
        }

        if(Input.GetKeyUp(KeyCode.O))
        {
            // The indexer overwrites an existing key, so every press saves.
            testDict["TEST"] = 255;
            // The dictionary is stored as one string under SAVE_DICT, and P reads it back with the
            // same generic type.
            string s = Serializer.SerializeToString<Dictionary<string, int>>(testDict);
            PlayerPrefs.SetString("SAVE_DICT", s);
            PlayerPrefs.Save();
        }

        if(Input.GetKeyUp(KeyCode.P))
        {
            string s = PlayerPrefs.GetString("SAVE_DICT");

            Dictionary<string, int> readDict = Serializer.DeserializeFromString<Dictionary<string, int>>(s);

            Debug.Log(readDict.Count);
            foreach(string key in readDict.Keys)
            {
                Debug.Log(key + ", " + readDict[key]);
            }
        }

        if(Input.GetKeyUp(KeyCode.F))
        {
            

            GameProgress gp = GameDataManager.Instance.GameProgress;
            Debug.Log("VersionCode: " + gp.VersionCode);
            Debug.Log("======Item======");
            Debug.Log("Team: " + gp.UnlockItemsCount[(int)ItemType.TeamItem] + "/" + gp.TotalItemsCount[(int)ItemType.TeamItem]);
            Debug.Log("Stadium: " + gp.UnlockItemsCount[(int)ItemType.StadiumItem] + "/" + gp.TotalItemsCount[(int)ItemType.StadiumItem]);
            Debug.Log("Effect: " + gp.UnlockItemsCount[(int)ItemType.EffectItem] + "/" + gp.TotalItemsCount[(int)ItemType.EffectItem]);
            Debug.Log("======Pieces======");
            // The piece totals are item totals times 9, matching the nine piece bits per item
            // decoded by the E key.
            Debug.Log("Team: " + gp.UnlockPiecesCount[(int)ItemType.TeamItem] + "/" + gp.TotalItemsCount[(int)ItemType.TeamItem]*9);
            Debug.Log("Stadium: " + gp.UnlockPiecesCount[(int)ItemType.StadiumItem] + "/" + gp.TotalItemsCount[(int)ItemType.StadiumItem] * 9);
            Debug.Log("Effect: " + gp.UnlockPiecesCount[(int)ItemType.EffectItem] + "/" + gp.TotalItemsCount[(int)ItemType.EffectItem] * 9);
            Debug.Log("======Total======");
            Debug.Log("Items: " + gp.TotalUnlockItems + "/" + gp.TotalItems);
            Debug.Log("Pieces: " + gp.TotalUnlockPieces + "/" + gp.TotalPieces);
        }

        if (Input.GetKeyUp(KeyCode.G))
        {

            GameProgress gp = GameDataManager.Instance.GameProgress;
            // Resets the stored version and the three per-type counter arrays, indexed by the
            // ItemType cast, then saves so F shows the cleared state.
            PlayerPrefs.SetInt("GameProgressVersion", 0);
            PlayerPrefs.Save();

            gp.VersionCode = 0;
            gp.TotalItemsCount = new int[3];
            gp.UnlockItemsCount = new int[3];
            gp.UnlockPiecesCount = new int[3];

            GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            ItemDatabase db = dbManager.ItemDatabase;
            // Starts try-outs for fixed IDs. N and B then read the remaining time the database
            // reports for them.
            db.TryOutItem(ItemType.TeamItem, "T3");
            db.TryOutItem(ItemType.StadiumItem, "S2");
            db.TryOutItem(ItemType.EffectItem, "E4");
        }

        if (Input.GetKeyUp(KeyCode.V))
        {
            ItemDatabase db = dbManager.ItemDatabase;
            db.TryOutItem(ItemType.TeamItem, "T5");
        }

        if (Input.GetKeyUp(KeyCode.B))
        {
            GetTryOutRemaining(ItemType.TeamItem);
            GetTryOutRemaining(ItemType.StadiumItem);
            GetTryOutRemaining(ItemType.EffectItem);
        }

        if (Input.GetKeyUp(KeyCode.N))
        {
            Debug.Log("Print TryOut Data");
            ItemDatabase db = dbManager.ItemDatabase;
            TryOutProgressData progress = GameDataManager.Instance.GameProgress.TryOutProgress;
            // Keys are copied to an array first so the loop indexes a fixed snapshot instead of
            // the live key collection.
            string[] keys = new string[progress.Keys.Count];
            progress.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                string id = keys[i];
                // The first character of the ID picks the item type, so an empty key would throw
                // before the lookup.
                ItemData data = db.GetItem(GetItemType(id[0]), id);
                TryOutData tryOut = progress[id];
                Debug.Log("         =====" + id + ", " + tryOut.Ticks + ", " + tryOut.Durations + "; Remaining: " + data.TryOutRemaining.Minutes + ":" + data.TryOutRemaining.Seconds);
            }
        }

    }

    /// <summary>
    /// IDs and remaining times are paired by index, which assumes both lists come back in the same
    /// order. The loop is bounded by the time list, so a longer time list would overrun the ID
    /// list.
    /// </summary>
    private void GetTryOutRemaining(ItemType type)
    {
        ItemDatabase db = dbManager.ItemDatabase;
        List<string> keys = db.GetItemIDList(type);
        List<TimeSpan> timeSpans = db.GetItemsTryOutRemaining(type);
        Debug.Log("========" + type.ToString());
        for (int i = 0; i < timeSpans.Count; i++)
        {
            Debug.Log(keys[i] + ", " + timeSpans[i]);
        }
    }

    /// <summary>
    /// Any character other than T, S or E falls back to TeamItem instead of failing.
    /// </summary>
    private ItemType GetItemType(char alphabet)
    {
        ItemType type = ItemType.TeamItem;
        switch (alphabet)
        {
            case 'T': type = ItemType.TeamItem; break;
            case 'S': type = ItemType.StadiumItem; break;
            case 'E': type = ItemType.EffectItem; break;
        }

        return type;
    }

    /// <summary>
    /// Turns a bit into 1 or 0 so the E report prints digits instead of True or False.
    /// </summary>
    private int ShowBitNumber(bool bit)
    {
        return bit ? 1 : 0;
    }
}
