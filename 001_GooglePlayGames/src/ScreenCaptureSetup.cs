using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The share picture's sheet, kept off screen: the share preview's result sheet (flags, countries, each match's
/// scores and the photo) with the match as background and the win or lose banner. ResultBoard fills it, has it
/// draw into the capture texture and reads the picture back.
/// </summary>
public class ScreenCaptureSetup : FBSharePreview
{
    [SerializeField]
    private RawImage background;

    [SerializeField]
    private GameObject winBanner;

    [SerializeField]
    private GameObject loseBanner;

    private static Material drawMaterial;
    private RenderTexture target;

    /// <summary>
    /// Shows the win or the lose banner.
    /// </summary>
    public void UpdateWinState(bool isWin)
    {
        winBanner.SetActive(isWin);
        loseBanner.SetActive(!isWin);
    }

    /// <summary>
    /// Sets the background picture (null clears it).
    /// </summary>
    public void UpdateBackground(Texture2D texture)
    {
        background.texture = texture;
    }

    /// <summary>
    /// Sets the texture Render draws into.
    /// </summary>
    public void AssignRenderTexture(RenderTexture renderTexture)
    {
        target = renderTexture;
    }

    /// <summary>
    /// Forgets the texture to draw into.
    /// </summary>
    public void UnAssignRenderTexture()
    {
        target = null;
    }

    /// <summary>
    /// Shows the sheet at once.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the sheet at once.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Draws the sheet's background into the assigned texture.
    /// </summary>
    public void Render()
    {
        if (drawMaterial == null)
        {
            drawMaterial = new Material(Shader.Find("Unlit/Texture"));
        }
        Graphics.Blit(background.texture, target, drawMaterial);
    }
}
