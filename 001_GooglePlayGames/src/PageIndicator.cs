/*
 * Shows a two-digit current/total page label, clamps the page index into range, and hides the
 * label for a single page unless showSinglePage is set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PageIndicator : MonoBehaviour
{
    [SerializeField]
    private bool showSinglePage;

    [SerializeField]
    private Text pageLabel;

    private int currentIndex;
    private int pageCount = 1;

    public void Initialize(int pageCount, int currentIndex = 0)
    {
        this.pageCount = pageCount;

        SetPage(currentIndex);
    }

    public void SetPage(int pageIndex)
    {
        // With pageCount 5, index 7 becomes 4 and −1 becomes 0; pageCount 0 gives 0, because Max
        // is applied last.
        currentIndex = Mathf.Max(0, Mathf.Min(pageCount - 1, pageIndex));

        Invalidate();
    }

    private void HideCounter()
    {
        pageLabel.gameObject.SetActive(false);
    }

    private void ShowCounter()
    {
        pageLabel.gameObject.SetActive(true);
    }

    private void Invalidate()
    {
        // One page or fewer shows the label only with showSinglePage; more pages always show it.
        if(pageCount <= 1)
        {
            if(showSinglePage)
            {
                ShowCounter();
            }
            else
            {
                HideCounter();
            }
        }
        else
        {
            ShowCounter();
        }

        // D2 pads to two digits: index 2 of 12 shows "03/12"; counts above 99 print more digits.
        pageLabel.text = (currentIndex + 1).ToString("D2") + "/" + pageCount.ToString("D2");
    }
}
