/*
 * Fills in and drives the end-of-game result panel. UpdateInfo and UpdateResult push flags, names
 * and per-match scores to the visible board and also to the screenCaptureSetup and sharePreview
 * copies used for sharing, and Show reveals the board for a win or a loss. Per-match score cells
 * come from slotPool, which grows by cloning the template. Sharing is staged: Show starts a
 * thumbnail capture, the preview tap runs GenerateScreenshot to fill three static textures, and
 * the share tap uploads finalComposition only once that coroutine has finished. The tap handlers
 * ignore input until SetInteractable(true) is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Util;

public class ResultBoard : MonoBehaviour
{
    /// <summary>
    /// Board width for a single match; each further match adds ADDITIONAL_PER_MATCH_WIDTH_PX in
    /// ComputeTargetWidth.
    /// </summary>
    private const float BASE_WIDTH_PX = 540f;
    private const float ADDITIONAL_PER_MATCH_WIDTH_PX = 100f;

	[SerializeField] private ScreenCaptureSetup screenCaptureSetup;
	[SerializeField] private RectTransform board;
	[SerializeField] private ScoreSlot slotTemplate;
	[SerializeField] private GameObject imgResultWin;
	[SerializeField] private GameObject imgResultLose;
	[SerializeField] private Image imgCountryTop;
	[SerializeField] private Image imgCountryBottom;
	[SerializeField] private Text labelCountryTop;
	[SerializeField] private Text labelCountryBottom;
	[SerializeField] private Text labelMatchTop;
	[SerializeField] private Text labelMatchBottom;

	// Share
	[SerializeField] private FBSharePhotoIcon shareIconPhoto;
	[SerializeField] private FBShareButton shareButton;
	[SerializeField] private FBSharePreview sharePreview;
	[SerializeField] private SocialManager socialManager;
	[SerializeField] private GameCameraManager gameCameraManager;
	[SerializeField] private EffectManager effectManager;

	// Menu
	[SerializeField] private GameObject mainMenuLabel;
	[SerializeField] private GameObject storyModeLabel;

	/// <summary>
	/// Starts false, so every OnTap handler returns at once until a caller enables input; both
	/// upload callbacks set it back to true.
	/// </summary>
	private bool isInteractable = false;
	/// <summary>
	/// Index i*2 holds player 1's cell for match i and i*2+1 holds player 2's; index 0 is the scene
	/// template itself, added in Init.
	/// </summary>
	private List<ScoreSlot> slotPool;

	// Share
	private static Texture2D finalComposition;
	private static Texture2D inFramePhoto;
	private static Texture2D backgroundPhoto; // Texture with background
	private static Material transparentZWriteMat;
	private bool isWin;
	/// <summary>
	/// Recorded in ShowInternal from gameCameraManager.HasScreenCapture(); together with isWin it
	/// decides whether the effect overlay goes into the share photo.
	/// </summary>
	private bool hasRollSpikeCapture;
	/// <summary>
	/// Together with hasGeneratedScreenshot this lets GenerateScreenshot run once per board, and
	/// OnTapFBShare waits until the run has ended.
	/// </summary>
	private bool isGeneratingScreenshot = false;
	private bool hasGeneratedScreenshot;

	/// <summary>
	/// Highlight for the higher score in each match and for the leading match tally; normalColor
	/// (white) marks the other side.
	/// </summary>
	private Color leadingColor = new Color(1f, 0.92f, 0.14f);
	private Color normalColor = new Color(255f / 255f, 255f / 255f, 255f / 255f);

    public bool IsInteractable
    {
        get { return this.isInteractable; }
    }

    public void SetInteractable(bool state)
    {
        this.isInteractable = state;
    }

    /// <summary>
    /// Must run before UpdateResult, since GetSlot reads slotPool; it also initialises both share
    /// views and leaves the board hidden.
    /// </summary>
    public void Init()
    {
        screenCaptureSetup.Init();
        sharePreview.Init();

        slotPool = new List<ScoreSlot>();
		slotPool.Add(slotTemplate);

        Hide();
    }

	public void ShowShareButton()
	{
		// Tutorial games and players flagged NoFacebook never get the button; ShowInternal
		// switches it off on each Show, so this must be called after Show.
		if (GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.TUTORIAL
			|| GameDataManager.Instance.GameData.NoFacebook) //Don't show for guest
		{
			return;
		}

		shareButton.SetActive(true);
    }

    private ScoreSlot GetSlot(int matchIndex, PlayerSlot player)
    {
        // Example: match 2, player 2 gives 2*2+1 = 5. UpdateResult asks for indices in increasing
        // order, so each of its calls needs at most one clone beyond the current pool.
        int index = matchIndex * 2 + (player == PlayerSlot.PLAYER_1 ? 0 : 1);

		for (int i = 0; i < index - slotPool.Count + 1; i++)
        {
			ScoreSlot newSlot = Instantiate(slotTemplate);

			// Passing false keeps the clone's local layout values rather than its world position,
			// so it sits in the template's layout group like the template.
			newSlot.transform.SetParent(slotTemplate.transform.parent, false);

            slotPool.Add(newSlot);
        }

        return slotPool[index];
    }

    private float ComputeTargetWidth(int matchCount)
    {
        // Example: 3 matches gives 540 + 2*100 = 740 px; one match gives the base 540.
        return BASE_WIDTH_PX + (float) (matchCount - 1) * ADDITIONAL_PER_MATCH_WIDTH_PX;
    }

    public void UpdateInfo(PlayerSlot player, Sprite flag, string country)
    {
		screenCaptureSetup.UpdateInfo(player, flag, country);
		sharePreview.UpdateInfo(player, flag, country);

        Image img = player == PlayerSlot.PLAYER_1 ? imgCountryTop : imgCountryBottom;
        img.sprite = flag;

        Text label = player == PlayerSlot.PLAYER_1 ? labelCountryTop : labelCountryBottom;
        label.text = country.ToUpperInvariant();
    }

    /// <summary>
    /// resultTable must hold entries for both players at every index below achievedMatchCount, or
    /// the dictionary lookups throw.
    /// </summary>
    public void UpdateResult(int achievedMatchCount, int maxMatchCount, Dictionary<PlayerSlot, Dictionary<int, int>> resultTable)
    {
        this.screenCaptureSetup.UpdateResult(achievedMatchCount, maxMatchCount, resultTable);
        this.sharePreview.UpdateResult(achievedMatchCount, maxMatchCount, resultTable);

        //Adjust board
        Vector2 boardSize = board.sizeDelta;
        boardSize.x = ComputeTargetWidth(maxMatchCount);
        board.sizeDelta = boardSize;

        int matchWonCount1 = 0;
        int matchWonCount2 = 0;

        // Init fill
		for (int i = 0; i < maxMatchCount; i++)
        {
            // Played matches show both scores; the remaining slots up to maxMatchCount are capped
            // instead.
            if (i < achievedMatchCount)
            {
                // The test is strictly greater, so a tied match falls to the else branch and
                // counts as a win for player 2.
                if (resultTable[PlayerSlot.PLAYER_1][i] > resultTable[PlayerSlot.PLAYER_2][i])
                {
                    matchWonCount1++;

                    GetSlot(i, PlayerSlot.PLAYER_1).SetScore(resultTable[PlayerSlot.PLAYER_1][i], leadingColor);
                    GetSlot(i, PlayerSlot.PLAYER_2).SetScore(resultTable[PlayerSlot.PLAYER_2][i], normalColor);
                }
                else
                {
                    matchWonCount2++;

                    GetSlot(i, PlayerSlot.PLAYER_1).SetScore(resultTable[PlayerSlot.PLAYER_1][i], normalColor);
                    GetSlot(i, PlayerSlot.PLAYER_2).SetScore(resultTable[PlayerSlot.PLAYER_2][i], leadingColor);
                }
            }
            else
            {
				GetSlot(i, PlayerSlot.PLAYER_1).Cap();
				GetSlot(i, PlayerSlot.PLAYER_2).Cap();
            }
        }

        this.labelMatchTop.text = matchWonCount1.ToString();
        this.labelMatchBottom.text = matchWonCount2.ToString();

        // A tie in matches won also highlights the bottom (player 2) tally.
        if (matchWonCount1 > matchWonCount2)
        {
            labelMatchBottom.color = normalColor;
            labelMatchTop.color = leadingColor;
        }
        else
        {
            labelMatchBottom.color = leadingColor;
            labelMatchTop.color = normalColor;
        }
    }

    public void Show(bool isWin)
    {
		ShowInternal(isWin);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnTapMainMenu()
    {
        if (!IsInteractable)
        {
            return;
        }

        // The menu page is set before loading; story mode returns to the StoryMode scene and every
        // other mode to MainMenu.
        GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TOUCH_TO_PLAY;

        string scene = "MainMenu";

        if (GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.STORYMODE)
        {
            scene = "StoryMode";
        }

        LoadingManager.Instance.LoadLevel(scene, 0f);
    }

    public void OnTapReplay()
    {
        if (!this.IsInteractable)
        {
            return;
        }

        LoadingManager.Instance.LoadLevel("GameScene", 0f);
    }

	public void OnTapFBShare()
	{
		if (!IsInteractable)
		{
			return;
		}

		// Uploading needs the finished composition, so taps before GenerateScreenshot completes,
		// or while it is still running, are dropped.
		if (!hasGeneratedScreenshot || isGeneratingScreenshot)
        {
			return;
        }

		UploadScreenShot(finalComposition, sharePreview.Caption, OnUploadScreenShotSuccess, OnUploadScreenShotFail);
	}

	public void OnTapFBSharePreview()
    {
        if (!IsInteractable)
        {
            return;
        }

        // StartCoroutine runs the coroutine up to its first yield before returning. If no new
        // capture is needed it finishes here; otherwise inFramePhoto is already allocated, and the
        // preview gets that same object, which the coroutine fills after the end-of-frame wait.
        if (!hasGeneratedScreenshot && !isGeneratingScreenshot)
        {
            StartCoroutine(GenerateScreenshot());
        }

        sharePreview.UpdatePhoto(inFramePhoto);
        sharePreview.Show(null);
    }

    private void OnDisable()
    {
        // The thumbnail assigned in SetIconThumbnail is a RenderTexture, so its GPU memory is
        // released and the object destroyed whenever the board is disabled.
        if (shareIconPhoto.Photo.texture != null)
        {
            ((RenderTexture)shareIconPhoto.Photo.texture).Release();
            Destroy(shareIconPhoto.Photo.texture);
        }
    }

    // Players result
	private void ShowInternal(bool isWin)
	{
		imgResultWin.SetActive(isWin);
		imgResultLose.SetActive(!isWin);
		shareButton.SetActive(false);

		this.gameObject.SetActive(true);

		screenCaptureSetup.UpdateWinState(isWin);

		this.isWin = isWin;
		this.hasRollSpikeCapture = gameCameraManager.HasScreenCapture();

		if (GameDataManager.Instance.GameData.GamePlayMode != GamePlayMode.TUTORIAL)
		{
			StartCoroutine(SetIconThumbnail());
		}

		// Update labels
		bool isStoryMode = GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.STORYMODE;

		this.mainMenuLabel.SetActive(!isStoryMode);
		this.storyModeLabel.SetActive(isStoryMode);
	}

	// Share
	private void OnUploadScreenShotSuccess()
	{
		SetInteractable(true);
		sharePreview.Close();

		StatisticsManager.Instance.LogFBShareEvent();
	}

	private void OnUploadScreenShotFail(bool isCancelled)
	{
		SetInteractable(true);

		if (!isCancelled)
		{
			// Only a real failure shows the error box; a cancelled share just restores input.
			// Closing by the OK button or by back navigation both remove the registered back
			// event.
			MessageEvent messageBox = MessageBox.ShowMessageOk(board.GetComponentInParent<Canvas>()
				, "Connection Error"
				, "Could not establish a connection with Facebook. Please try again later."
				, (e) =>
				{ 
					BackNavigation.Instance.RemoveEvent();
					MessageBox.Close(e);
				});

			BackNavigation.Instance.RegisterEvent(
				() =>
				{
					MessageBox.Close(messageBox);
					BackNavigation.Instance.RemoveEvent();
				});
		}
	}

	private IEnumerator SetIconThumbnail()
	{
		int thumbnailHeight = 90;
		// Width keeps the screen's aspect at 90 px high; for example 1920x1080 gives 1920/1080*90
		// = 160.
		int thumbnailWidth = (int)((float)Screen.width / (float)Screen.height * thumbnailHeight);

		RenderTexture thumbnail = null;

		// The existing capture is reused only after a win; otherwise a fresh one is taken, and the
		// wait for end of frame lets it complete before it is read.
		if (!gameCameraManager.HasScreenCapture() || !isWin)
		{
			gameCameraManager.CaptureScreen();

			yield return new WaitForEndOfFrame();			
		}

		thumbnail = gameCameraManager.GetLastCapture(thumbnailWidth, thumbnailHeight);

		shareIconPhoto.Photo.texture = thumbnail;
		shareIconPhoto.Photo.SetNativeSize();
	}

	private IEnumerator GenerateScreenshot()
	{
		if (isGeneratingScreenshot || hasGeneratedScreenshot)
		{
			yield break;
		}
		isGeneratingScreenshot = true;

		int screenWidth = (int)(Screen.width * SocialManager.SCREENSHOT_SAMPLE_RATE);
		int screenHeight = (int)(Screen.height * SocialManager.SCREENSHOT_SAMPLE_RATE);

		// The overlay is added only when a capture existed at Show and the player won; if a new
		// capture is taken below, it is switched off.
		bool hasEffectOverlay = hasRollSpikeCapture && isWin;

		// Lazy init
		if (inFramePhoto == null)
		{
			inFramePhoto = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
		}

		if (finalComposition == null)
		{
			finalComposition = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
		}

		if (backgroundPhoto == null)
		{
			backgroundPhoto = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
		}

		// Capture
		RenderTexture rt = null;

		if (!gameCameraManager.HasScreenCapture() || !isWin)
		{
			gameCameraManager.CaptureScreen();

			yield return new WaitForEndOfFrame();

			hasEffectOverlay = false;
		}

		rt = gameCameraManager.GetLastCapture();

		RenderTexture.active = rt;
		// backgroundPhoto is read before the overlay is blitted, so it holds the plain capture,
		// while inFramePhoto below holds the capture plus the overlay.
		backgroundPhoto.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		backgroundPhoto.Apply();
		RenderTexture.active = null;

		// Overlay to RenderTexture, so everything is added on top of the capture
		if (hasEffectOverlay && effectManager.CheckOverlay(PlayerSlot.PLAYER_1) != null)
		{
			if (transparentZWriteMat == null)
			{
				transparentZWriteMat = new Material(Shader.Find("Unlit/Transparent ZWrite"));
			}

			Sprite overlay = effectManager.CheckOverlay(PlayerSlot.PLAYER_1);

			// Blitting into rt draws the overlay on top of the captured image, using the
			// transparent material that is created once and shared statically.
			Graphics.Blit(overlay.texture, rt, transparentZWriteMat);
		}

		RenderTexture.active = rt;
		inFramePhoto.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		inFramePhoto.Apply();
		RenderTexture.active = null;

		// Draw
		this.screenCaptureSetup.UpdateBackground(backgroundPhoto);
		this.screenCaptureSetup.UpdatePhoto(inFramePhoto);
		this.screenCaptureSetup.AssignRenderTexture(rt);
		// screenCaptureSetup renders the composed share layout into rt, which is then read back
		// into finalComposition.
		this.screenCaptureSetup.Show();
		this.screenCaptureSetup.Render();

		// Copy to texture
		RenderTexture.active = rt;
		finalComposition.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		finalComposition.Apply();
		RenderTexture.active = null;

		// Clean up
		this.screenCaptureSetup.UnAssignRenderTexture();
		this.screenCaptureSetup.UpdateBackground(null);
		this.screenCaptureSetup.UpdatePhoto(null);
		this.screenCaptureSetup.Hide();
		rt.Release();
		Destroy(rt);

		isGeneratingScreenshot = false;
		hasGeneratedScreenshot = true;
	}

	private void UploadScreenShot(Texture2D screenshot
		, string caption
		, System.Action onSuccessCallback
		, System.Action<bool> onFailCallback)
	{
		socialManager.NativeShareScreenshot(screenshot, caption, onSuccessCallback, onFailCallback);
	}

	private Vector2 GetWideScreenResolution(int width, int height)
	{
		// Width of a 16:9 frame at the given height, rounded; height 1080 gives 1920.
		return new Vector2(Mathf.RoundToInt(1.7777777777777777777777777777778f * (float)height), (float)height);
	}

	/// <summary>
	/// Recolours each pixel with the hue of color and 70% of its saturation while keeping the
	/// pixel's own lightness, so the shading survives the tint.
	/// </summary>
	private void Tint(Texture2D target, Color color)
	{
		Color[] pixels = target.GetPixels();

		for (int i = 0; i < target.height; ++i)
		{
			for (int j = 0; j < target.width; ++j)
			{
				Color targetPixel = pixels[target.width * (i) + (j)];

				float ifh, ifs, ifl;
				RGB2HSL(color, out ifh, out ifs, out ifl);

				float ofh, ofs, ofl;
				RGB2HSL(targetPixel, out ofh, out ofs, out ofl);

				target.SetPixel(j, i, HSL2RGB(ifh, ifs * 0.7f, ofl));
			}
		}

		target.Apply();
	}

	/// <summary>
	/// Copies the rectangle out, resizes the texture to that size and writes the pixels back, so
	/// the texture itself becomes the cropped image.
	/// </summary>
	private void Crop(Texture2D original, int x, int y, int width, int height)
	{
		Color[] colors = original.GetPixels(x, y, width, height);

		original.Resize(width, height);
		original.SetPixels(colors);
		original.Apply();
	}

	/// <summary>
	/// Within the rectangle that starts at (x, y) and has source's size, adds half of each source
	/// colour to the destination pixel; pixels outside it are left as they are.
	/// </summary>
	private void SuperImpose(Texture2D destination, Texture2D source, int x, int y)
	{
		Color[] sourceColors = source.GetPixels();

		for (int i = 0; i < destination.height; ++i)
		{
			if (i < y || i >= (y + source.height))
			{
				continue;
			}

			for (int j = 0; j < destination.width; ++j)
			{
				if (j < x || j >= (x + source.width))
				{
					continue;
				}

				int sourceX = j - x;
				int sourceY = i - y;

				Color sourceColor = sourceColors[source.width * (sourceY) + (sourceX)];
				Color destinationColor = destination.GetPixel(j, i);
				Color result = (((sourceColor * 0.5f) + destinationColor));

				destination.SetPixel(j, i, result);
			}
		}

		destination.Apply();
	}

	/// <summary>
	/// Expects h, sl and l in 0..1, with h below 1, since h*6 selects one of six sextants. Example:
	/// h=0, sl=1, l=0.5 gives v=1 and m=0 in sextant 0, so the result is (1, 0, 0). If v is not
	/// above 0, all channels stay at l.
	/// </summary>
	public static Color HSL2RGB(float h, float sl, float l)
	{
		float v;
		float r, g, b;

		r = l;
		g = l;
		b = l;

		v = (l <= 0.5f) ? (l * (1.0f + sl)) : (l + sl - l * sl);

		if (v > 0f)
		{
			float m;
			float sv;
			int sextant;

			float fract, vsf, mid1, mid2;

			m = l + l - v;
			sv = (v - m) / v;
			h *= 6.0f;
			sextant = (int)h;
			fract = h - sextant;
			vsf = v * sv * fract;
			mid1 = m + vsf;
			mid2 = v - vsf;

			switch (sextant)
			{
				case 0:
					r = v;
					g = mid1;
					b = m;
					break;
				case 1:
					r = mid2;
					g = v;
					b = m;
					break;
				case 2:
					r = m;
					g = v;
					b = mid1;
					break;
				case 3:
					r = m;
					g = mid2;
					b = v;
					break;
				case 4:
					r = mid1;
					g = m;
					b = v;
					break;
				case 5:
					r = v;
					g = m;
					b = mid2;
					break;
			}
		}

		return new Color(r, g, b);
	}

	/// <summary>
	/// Returns h, s and l each in 0..1. Black returns early with all three zero, and grays return
	/// with h and s zero. Example: green (0,1,0) gives v=1, m=0, l=0.5, s=1 and h=(1+1)/6 = 1/3.
	/// </summary>
	public static void RGB2HSL(Color rgb, out float h, out float s, out float l)
	{
		float r = rgb.r;
		float g = rgb.g;
		float b = rgb.b;
		h = 0;
		s = 0;
		l = 0;

		float v;
		float m;
		float vm;
		float r2, g2, b2;

		v = Mathf.Max(r, g);
		v = Mathf.Max(v, b);
		m = Mathf.Min(r, g);
		m = Mathf.Min(m, b);

		l = (m + v) / 2.0f;
        
		if (l <= 0.0)
		{
			return;
		}

		vm = v - m;
		s = vm;

		if (s > 0.0f)
		{
			s /= (l <= 0.5f) ? (v + m) : (2.0f - v - m);
		}
		else
		{
			return;
		}

		r2 = (v - r) / vm;
		g2 = (v - g) / vm;
		b2 = (v - b) / vm;

		if (r == v)
		{
			h = (g == m ? 5.0f + b2 : 1.0f - g2);
		}
		else if (g == v)
		{
			h = (b == m ? 1.0f + r2 : 3.0f - b2);
		}
		else
		{
			h = (r == m ? 3.0f + g2 : 5.0f - r2);
		}

		h /= 6.0f;
	}
}
