using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The slot machine's result. A drawn piece flies from its reel to its place on the puzzle board,
/// then a banner names the prize; coins and misses get only the banner. OnComplete(true) is raised
/// once per pull, when the banner goes.
/// </summary>
public class PuzzleAnima : MonoBehaviour
{
    private const float BannerTime = 1f;

    public event Action<bool> OnComplete;

    /// <summary>
    /// The puzzle board (SlotMechine's PieceBoard): its first 9 children are the pieces, each with
    /// an Image showing the item once collected.
    /// </summary>
    public GameObject Board;
    public Image FullImage;
    public Text MessageText;

    private GameObject piece;

    /// <summary>
    /// Lays the item's collected pieces on the board and shows it after delay, with a copy of the
    /// cell's drawn piece where the cell is.
    /// </summary>
    public void SetPuzzle(GameObject cell, BitArray piecesProgress, Sprite preview, ItemType itemType, float delay)
    {
        float size = itemType == ItemType.TeamItem ? 0.625f : 1f;
        for (int i = 0; i < ItemData.MaxPieces; i++)
        {
            Image image = Slot(i);
            image.sprite = preview;
            image.transform.localScale = new Vector3(size, size, size);
            image.gameObject.SetActive(piecesProgress[i]);
        }
        FullImage.sprite = preview;
        FullImage.gameObject.SetActive(false);
        piece = Instantiate(cell.transform.GetChild(0).gameObject);
        piece.transform.SetParent(Board.transform, false);
        piece.transform.position = cell.transform.position;
        piece.SetActive(false);
        LeanTween.delayedCall(delay, () =>
        {
            Board.SetActive(true);
            piece.SetActive(true);
        });
    }

    /// <summary>
    /// After delay, moves the drawn piece to its place (a board child's anchored position) in
    /// duration.
    /// </summary>
    public IEnumerator StorePuzzle(Vector3 targetPosition, float delay, float duration)
    {
        yield return new WaitForSeconds(delay);
        GameObject moving = piece;
        LeanTween.value(moving, p => moving.transform.localPosition = p, moving.transform.localPosition, targetPosition, duration);
    }

    /// <summary>
    /// The last piece: the whole item replaces the pieces.
    /// </summary>
    public IEnumerator StorePuzzleComplete(int pieceIndex, float delay, string message)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < ItemData.MaxPieces; i++)
        {
            Slot(i).gameObject.SetActive(false);
        }
        piece.SetActive(false);
        FullImage.gameObject.SetActive(true);
        yield return Banner(message, UISoundEffect.UNLOCK_FULLPIECES);
    }

    /// <summary>
    /// A new piece: it takes its place on the board.
    /// </summary>
    public IEnumerator StorePuzzleSuccess(int pieceIndex, float delay, string message)
    {
        yield return new WaitForSeconds(delay);
        Slot(pieceIndex).gameObject.SetActive(true);
        piece.SetActive(false);
        yield return Banner(message, UISoundEffect.UNLOCK_ONEPIECE);
    }

    /// <summary>
    /// A piece already owned: it shrinks away in duration.
    /// </summary>
    public IEnumerator StorePuzzleFail(float delay, float duration, string message)
    {
        yield return new WaitForSeconds(delay);
        LeanTween.scale(piece, Vector3.zero, duration);
        yield return Banner(message, UISoundEffect.SLOTMACHINE_FAILED);
    }

    /// <summary>
    /// Coins won (already added): the coin bar counts up and the banner shows after delay.
    /// </summary>
    public void GetCoinAnimation(GameObject cell, float delay, string text)
    {
        CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);
        StartCoroutine(DelayBanner(delay, text, UISoundEffect.SLOTMACHINE_GETCOINS));
    }

    /// <summary>
    /// Nothing won: the banner shows after delay.
    /// </summary>
    public void GetFailAnimation(GameObject cell, float delay, string text)
    {
        StartCoroutine(DelayBanner(delay, text, UISoundEffect.SLOTMACHINE_FAILED));
    }

    private IEnumerator DelayBanner(float delay, string text, UISoundEffect sound)
    {
        yield return new WaitForSeconds(delay);
        yield return Banner(text, sound);
    }

    /// <summary>
    /// Shows the message for BannerTime, then clears the board and raises OnComplete.
    /// </summary>
    private IEnumerator Banner(string message, UISoundEffect sound)
    {
        GameAudio.Instance.Play(sound, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        MessageText.text = message;
        MessageText.gameObject.SetActive(true);
        yield return new WaitForSeconds(BannerTime);
        MessageText.gameObject.SetActive(false);
        Board.SetActive(false);
        if (piece != null)
        {
            Destroy(piece);
        }
        if (OnComplete != null)
        {
            OnComplete(true);
        }
    }

    private Image Slot(int index)
    {
        return Board.transform.GetChild(index).GetComponent<Image>();
    }
}
