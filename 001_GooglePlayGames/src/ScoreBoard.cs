/*
 * Drives a two-row score display and routes each call to the top row for PLAYER_1 and to the
 * bottom row for any other slot. Match and point numbers go through ScorePopText components, which
 * also play a pop animation when asked. The country flag and name, and a marker for the current
 * server, are set directly on Unity UI objects. Only the serialized references are kept as state,
 * so calls can come in any order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard : MonoBehaviour
{
    [SerializeField]
    Image imgCountryTop;

    [SerializeField]
    Image imgCountryBottom;

    [SerializeField]
    Text labelCountryTop;

    [SerializeField]
    Text labelCountryBottom;

    [SerializeField]
    ScorePopText labelMatchTop;

    [SerializeField]
    ScorePopText labelMatchBottom;

    [SerializeField]
    ScorePopText labelScoreTop;

    [SerializeField]
    ScorePopText labelScoreBottom;

    [SerializeField]
    Image imgLeadMarkerTop;

    [SerializeField]
    Image imgLeadMarkerBottom;

    /// <summary>
    /// Sets the match count before the points. Each call writes only its own label, so the order
    /// does not change the result.
    /// </summary>
    public void UpdateScore(PlayerSlot player, int point, int match)
    {
        UpdateMatch(player, match);
        UpdatePoint(player, point);
    }

    public void UpdatePoint(PlayerSlot player, int point)
    {
        ScorePopText scorePopText = (player == PlayerSlot.PLAYER_1) ? labelScoreTop : labelScoreBottom;
        scorePopText.UpdateScore(point);
    }

    public void UpdateMatch(PlayerSlot player, int match)
    {
        ScorePopText scorePopText = (player == PlayerSlot.PLAYER_1) ? labelMatchTop : labelMatchBottom;
        scorePopText.UpdateScore(match);
    }

    /// <summary>
    /// Only animates the label; the number shown stays whatever UpdatePoint last set.
    /// </summary>
    public void DoPointPopEffect(PlayerSlot player)
    {
        ScorePopText scorePopText = (player == PlayerSlot.PLAYER_1) ? labelScoreTop : labelScoreBottom;
        scorePopText.DoPopEffect();

    }

    public void DoMatchPopEffect(PlayerSlot player)
    {
        ScorePopText scorePopText = (player == PlayerSlot.PLAYER_1) ? labelMatchTop : labelMatchBottom;
        scorePopText.DoPopEffect();
    }

    /// <summary>
    /// Exactly one marker is left active, and any slot other than PLAYER_1 lights the bottom one.
    /// </summary>
    public void UpdateCurrentServer(PlayerSlot player)
    {
        if (player == PlayerSlot.PLAYER_1)
        {
            imgLeadMarkerTop.gameObject.SetActive(true);
            imgLeadMarkerBottom.gameObject.SetActive(false);
        }
        else
        {
            imgLeadMarkerTop.gameObject.SetActive(false);
            imgLeadMarkerBottom.gameObject.SetActive(true);
        }
    }


    public void UpdateInfo(PlayerSlot player, Sprite flag, string country)
    {
        Image imgCountry = (player == PlayerSlot.PLAYER_1) ? imgCountryTop : imgCountryBottom;
        imgCountry.sprite = flag;

        Text labelCountry = (player == PlayerSlot.PLAYER_1) ? labelCountryTop : labelCountryBottom;
        // ToUpperInvariant gives the same casing on every device locale. A null country throws
        // here.
        labelCountry.text = country.ToUpperInvariant();
    }
}
