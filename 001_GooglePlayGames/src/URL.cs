/*
 * Opens the given url through Application.OpenURL.
 */
using UnityEngine;

public class URL : MonoBehaviour
{
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
