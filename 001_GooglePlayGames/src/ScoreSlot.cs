/*
 * Switches a slot between a colored score over its empty background and the cap alone. Each method
 * sets all three objects, so the two states never show together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreSlot : MonoBehaviour
{
    [SerializeField]
    GameObject empty;

    [SerializeField]
    GameObject cap;

    [SerializeField]
    Text scoreText;

    public void SetScore(int score, Color color)
    {
        scoreText.text = score.ToString();
        scoreText.color = color;
        empty.SetActive(true);
        scoreText.gameObject.SetActive(true);

        cap.SetActive(false);
    }

    public void Cap()
    {
        cap.SetActive(true);
        empty.SetActive(false);
        scoreText.gameObject.SetActive(false);
    }
}
