using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The how-to-play pages: one tutorial of TutorialDataCollection shown page by page (title, picture, text and
/// the page counter), opened from the match and from the pause menu. It opens and closes at once, as it is used
/// while the game's time is stopped; while it is shown, back closes it (its handler over the opener's, as a
/// dialog's is).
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
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens on the first page, with back registered to close it; onDismiss (replacing the last opener's) runs
    /// when the page is closed by its close button or back.
    /// </summary>
    public void Show(Action onDismiss = null)
    {
        this.onDismiss = onDismiss;
        if (!gameObject.activeSelf)
        {
            BackNavigation.Instance.RegisterEvent(OnTapClose);
        }
        gameObject.SetActive(true);
        pageIndicator.Initialize(tutorials.GetItemCount(tutorialId));
        ShowPage(0);
    }

    /// <summary>
    /// Hides the page at once; back goes to the handler under the page's again.
    /// </summary>
    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            BackNavigation.Instance.RemoveEvent();
        }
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
