using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The how-to-play pages: one tutorial of TutorialDataCollection shown page by page (title, picture, text and
/// the page counter), opened from the match and from the pause menu. It opens and closes at once, as it is used
/// while the game's time is stopped; whoever opens it handles the back button.
/// </summary>
public class StaticTutorialPage : MonoBehaviour
{
    [SerializeField]
    private string tutorialId = "how-to-play";

    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Image picture;

    [SerializeField]
    private Text descriptionLabel;

    [SerializeField]
    private PageIndicator pageIndicator;

    private TutorialDataCollection tutorials;
    private int page;
    private Action onDismiss;

    /// <summary>
    /// Reads the tutorials and hides the page.
    /// </summary>
    public void Init()
    {
        tutorials = new TutorialDataCollection("en-us");
        Hide();
    }

    /// <summary>
    /// Opens on the first page; onDismiss (replacing the last opener's) runs when the close button is tapped.
    /// </summary>
    public void Show(Action onDismiss = null)
    {
        this.onDismiss = onDismiss;
        gameObject.SetActive(true);
        pageIndicator.Initialize(tutorials.GetItemCount(tutorialId));
        ShowPage(0);
    }

    /// <summary>
    /// Hides the page at once.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the page and tells the opener.
    /// </summary>
    public void OnTapClose()
    {
        Hide();
        if (onDismiss != null)
        {
            onDismiss();
        }
    }

    /// <summary>
    /// Turns to the next page (the last one stays).
    /// </summary>
    public void OnTapNext()
    {
        ShowPage(page + 1);
    }

    /// <summary>
    /// Turns to the previous page (the first one stays).
    /// </summary>
    public void OnTapPrevious()
    {
        ShowPage(page - 1);
    }

    private void ShowPage(int index)
    {
        page = Mathf.Clamp(index, 0, tutorials.GetItemCount(tutorialId) - 1);
        titleLabel.text = tutorials.GetTitle(tutorialId, page);
        picture.sprite = Resources.Load<Sprite>(tutorials.GetImage(tutorialId, page));
        picture.gameObject.SetActive(picture.sprite != null);
        descriptionLabel.text = tutorials.GetDescription(tutorialId, page);
        pageIndicator.SetPage(page);
    }
}
