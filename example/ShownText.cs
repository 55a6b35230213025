using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fixed label of a scene (a hint, a banner, a menu's title): nothing is drawn here, so its words are written
/// to its Text each time it is shown, and the console, which prints each Text as it is set, names what appears.
/// </summary>
public class ShownText : MonoBehaviour
{
    /// <summary>
    /// The label's words.
    /// </summary>
    public string words;

    private void OnEnable()
    {
        GetComponent<Text>().text = words;
    }
}
