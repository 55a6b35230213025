using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match camera's screen work besides the match: the black screen faded in and out between rounds, the logo
/// flown in as a match starts, and captures of the frame for the shared result picture. The fade and the logo run
/// on real time and hold while the game's time is stopped.
/// </summary>
public class GameCameraManager : MonoBehaviour
{
    [SerializeField]
    private Image blackScreen;

    [SerializeField]
    private RollSpikeLogoAnimation logo;

    [SerializeField]
    private float logoDuration = 1.5f;

    private static Material copyMaterial;

    private float fadeFrom;
    private float fadeTo;
    private float fadeDuration;
    private float fadeTime;
    private float logoTime;
    private RenderTexture lastCapture;

    /// <summary>
    /// Set while the game's time is stopped (paused): the fade and the logo hold.
    /// </summary>
    public bool IsTimeStop { get; set; }

    /// <summary>
    /// Fades the screen to black over duration seconds.
    /// </summary>
    public void BlackScreenFadeIn(float duration)
    {
        Fade(1f, duration);
    }

    /// <summary>
    /// Fades the black screen away over duration seconds.
    /// </summary>
    public void BlackScreenFadeOut(float duration)
    {
        Fade(0f, duration);
    }

    /// <summary>
    /// Flies the logo in; it is hidden again after logoDuration seconds.
    /// </summary>
    public void PlayLogoAnimation()
    {
        logo.gameObject.SetActive(true);
        logo.TransitionIn();
        logoTime = logoDuration;
    }

    /// <summary>
    /// Whether a capture is kept (none once its user destroyed it).
    /// </summary>
    public bool HasScreenCapture()
    {
        return lastCapture != null;
    }

    /// <summary>
    /// Captures the frame being drawn, replacing the last capture; it is filled at the end of this frame.
    /// </summary>
    public void CaptureScreen()
    {
        if (lastCapture != null)
        {
            lastCapture.Release();
            Destroy(lastCapture);
        }
        lastCapture = new RenderTexture(Screen.width, Screen.height, 24);
        StartCoroutine(Capture(lastCapture));
    }

    /// <summary>
    /// The last capture, at screen size.
    /// </summary>
    public RenderTexture GetLastCapture()
    {
        return lastCapture;
    }

    /// <summary>
    /// A new copy of the last capture scaled to width x height; the caller releases it.
    /// </summary>
    public RenderTexture GetLastCapture(int width, int height)
    {
        RenderTexture copy = new RenderTexture(width, height, 0);
        Graphics.Blit(lastCapture, copy, CopyMaterial);
        return copy;
    }

    private static Material CopyMaterial
    {
        get { return copyMaterial ?? (copyMaterial = new Material(Shader.Find("Unlit/Texture"))); }
    }

    private IEnumerator Capture(RenderTexture target)
    {
        yield return new WaitForEndOfFrame();

        Texture2D frame = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        frame.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        frame.Apply();
        Graphics.Blit(frame, target, CopyMaterial);
        Destroy(frame);
    }

    private void Awake()
    {
        blackScreen.gameObject.SetActive(false);
        logo.gameObject.SetActive(false);
    }

    private void Fade(float to, float duration)
    {
        fadeFrom = blackScreen.gameObject.activeSelf ? blackScreen.color.a : 0f;
        fadeTo = to;
        fadeDuration = duration;
        fadeTime = 0f;
    }

    private void Update()
    {
        if (IsTimeStop)
        {
            return;
        }
        if (fadeTime < fadeDuration)
        {
            fadeTime = Mathf.Min(fadeDuration, fadeTime + Time.unscaledDeltaTime);
            Color color = blackScreen.color;
            color.a = Mathf.Lerp(fadeFrom, fadeTo, fadeTime / fadeDuration);
            blackScreen.color = color;
            blackScreen.gameObject.SetActive(color.a > 0f);
        }
        if (logoTime > 0f)
        {
            logoTime -= Time.unscaledDeltaTime;
            logo.gameObject.SetActive(logoTime > 0f);
        }
    }
}
