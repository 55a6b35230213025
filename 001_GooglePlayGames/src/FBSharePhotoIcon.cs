using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The thumbnail of the result picture on the share button.
/// </summary>
public class FBSharePhotoIcon : MonoBehaviour
{
    /// <summary>
    /// Shows the thumbnail; the result board sets and releases its texture.
    /// </summary>
    public RawImage Photo;
}
