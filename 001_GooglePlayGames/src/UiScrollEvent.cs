using UnityEngine;

/// <summary>
/// A carousel cell: the data index it shows. Its click goes to the carousel holding it.
/// </summary>
public class UiScrollEvent : MonoBehaviour
{
    /// <summary>
    /// The data index shown in this cell.
    /// </summary>
    public int Index;

    internal UiScrolling2 scrolling;

    /// <summary>
    /// The cell's button handler.
    /// </summary>
    public void OnClick()
    {
        scrolling.Click(this);
    }
}
