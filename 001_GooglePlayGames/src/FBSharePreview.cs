/*
 * Fills a share-preview dialog with a photo, each player's flag and country name, and a per-match
 * scoreboard whose width grows with the match count. Init seeds a pool with the template slot and
 * must run before UpdateResult, because GetSlot grows that pool by cloning the template on demand,
 * two slots per match. UpdateResult highlights the higher score of each played match and the side
 * with more match wins, and caps the slots of matches not yet played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FBSharePreview : DialogBehaviour
{
    private const float BASE_WIDTH_PX = 540f;
    private const float ADDITIONAL_PER_MATCH_WIDTH_PX = 100f;

    [SerializeField]
    private RawImage photo;

    [SerializeField]
    private InputField captionField;

    [SerializeField]
    private RectTransform scoreboard;

    [SerializeField]
    private ScoreSlot slotTemplate;

    [SerializeField]
    private Image imgCountryTop;

    [SerializeField]
    private Image imgCountryBottom;

    [SerializeField]
    private Text labelCountryTop;

    [SerializeField]
    private Text labelCountryBottom;

    [SerializeField]
    private Text labelMatchTop;

    [SerializeField]
    private Text labelMatchBottom;

    private List<ScoreSlot> slotPool;
    /// <summary>
    /// Highlight colour for the side ahead; normalColor is plain white.
    /// </summary>
    private Color leadingColor = new Color(1f, 0.92f, 0.14f);
    private Color normalColor = new Color(1f, 1f, 1f);

    public void UpdatePhoto(Texture2D rt)
    {
        photo.texture = rt;
    }

    public string Caption
    {
        get
        {
            return captionField.text;
        }
    }

    public void OnTapDismissButton()
    {
        Close();
    }

    public override  void Init()
    {
        slotPool = new List<ScoreSlot>();
        slotPool.Add(slotTemplate);
        base.Init();
    }

    public void UpdateInfo(PlayerSlot player, Sprite flag, string country)
    {
        // Any value other than PLAYER_1 falls to the bottom row.
        Image img = player == PlayerSlot.PLAYER_1 ? imgCountryTop : imgCountryBottom;
        img.sprite = flag;

        Text lbl = player == PlayerSlot.PLAYER_1 ? labelCountryTop : labelCountryBottom;
        lbl.text = country.ToUpperInvariant();
    }

    public void UpdateResult(int achievedMatchCount, int maxMatchCount, Dictionary<PlayerSlot, Dictionary<int, int>> resultTable)
    {
        Vector2 size = scoreboard.sizeDelta;
        size.x = ComputeTargetWidth(maxMatchCount);
        scoreboard.sizeDelta = size;

        int player1WinCount = 0;
        int player2WinCount = 0;

        // For every index below achievedMatchCount, resultTable needs entries for both players; a
        // missing key throws KeyNotFoundException.
        for (int i = 0; i < maxMatchCount; i++)
        {
            if (i < achievedMatchCount)
            {
                // Equal scores fall to the else branch, so a tied match counts as a win for
                // PLAYER_2 and highlights its score.
                if (resultTable[PlayerSlot.PLAYER_1][i] > resultTable[PlayerSlot.PLAYER_2][i])
                {
                    player1WinCount++;

                    GetSlot(i, PlayerSlot.PLAYER_1).SetScore(resultTable[PlayerSlot.PLAYER_1][i], leadingColor);
                    GetSlot(i, PlayerSlot.PLAYER_2).SetScore(resultTable[PlayerSlot.PLAYER_2][i], normalColor);
                }
                else
                {
                    player2WinCount++;

                    GetSlot(i, PlayerSlot.PLAYER_1).SetScore(resultTable[PlayerSlot.PLAYER_1][i], normalColor);
                    GetSlot(i, PlayerSlot.PLAYER_2).SetScore(resultTable[PlayerSlot.PLAYER_2][i], leadingColor);
                }
            }
            else
            {
                GetSlot(i, PlayerSlot.PLAYER_1).Cap();
                GetSlot(i, PlayerSlot.PLAYER_2).Cap();
            }
        }

        labelMatchTop.text = player1WinCount.ToString();
        labelMatchBottom.text = player2WinCount.ToString();

        // Equal win counts also take the else branch and highlight the bottom label.
        if (player1WinCount > player2WinCount)
        {
            labelMatchBottom.color = normalColor;
            labelMatchTop.color = leadingColor;
        }
        else
        {
            labelMatchBottom.color = leadingColor;
            labelMatchTop.color = normalColor;
        }
    }


    private ScoreSlot GetSlot(int matchIndex, PlayerSlot player)
    {
        // Slots interleave by player: match 2 gives index 4 for PLAYER_1 and 5 for PLAYER_2.
        int slotIndex = matchIndex * 2 + (player == PlayerSlot.PLAYER_1 ? 0 : 1);

        // With 3 pooled slots and slotIndex 5, this is 3, so three clones are added and the pool
        // reaches 6; zero or less adds nothing.
        int requiredCapacity = slotIndex - slotPool.Count + 1;

        for (int i = 0; i < requiredCapacity; i++)
        {
            ScoreSlot slot = Instantiate<ScoreSlot>(slotTemplate);
            // Clones share the template's parent and keep their local layout, because
            // worldPositionStays is false.
            slot.transform.SetParent(slotTemplate.transform.parent, false);
            slotPool.Add(slot);
        }

        return slotPool[slotIndex];
    }

    private float ComputeTargetWidth(int matchCount)
    {
        // Three matches give 540 + 2 × 100 = 740 px; one match gives the base 540.
        return BASE_WIDTH_PX + (matchCount - 1) * ADDITIONAL_PER_MATCH_WIDTH_PX;
    }
}
