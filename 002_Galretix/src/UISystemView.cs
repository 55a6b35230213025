/*
 * Holds a UI panel's transition settings and the layout data that UISystemModel reads, and
 * forwards show and hide requests to that model. In Awake it finds the parent Canvas, derives
 * off-screen bounds from the canvas rect for its render mode, makes sure a CanvasGroup exists for
 * fading, and records the panel's rest position. The model reads these fields on every transition,
 * so they must be set before the first SetActive call.
 */
using System;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The model is added along with this component, which lets UISystemModel() find it on the same
/// GameObject.
/// </summary>
[RequireComponent(typeof(UISystemModel))]
public class UISystemView : MonoBehaviour
{
    /// <summary>
    /// Runs once when the next animation ends; UISystemModel clears it as it runs.
    /// </summary>
    public Action OnComplete;
    private UISystemModel uiSystemModel;
    private bool isActive;

    public ActivationType activationType;
    public TransitionType transitionType;
    public LeanTweenType movementType;
    /// <summary>
    /// The default of 6 gives a 0.5 second transition under SetSpeed's rule (11 - s) / 10.
    /// </summary>
    public int transitionSpeed = 6;
    public SlideInDirection transitionSlideIn;
    public SlideOutDirection transitionSlideOut;
    /// <summary>
    /// When isCustom is set, SLIDE both starts and ends here instead of at a point derived from the
    /// bounds.
    /// </summary>
    public Vector3 customPos;
    public PopDirection popDirection;
    /// <summary>
    /// Passed to LeanTween's setDelay for every transition.
    /// </summary>
    public float delayTime;
    public bool isCustom;

    /// <summary>
    /// Rest position that slide, fade and pop return to. Initialize fills it only while it is zero,
    /// so a value set in the Inspector is kept.
    /// </summary>
    public Vector3 originPos;
    public Quaternion originRot;
    public Vector2 originSize;

    /// <summary>
    /// Edges of the area that a slid-out panel is placed just outside of; Initialize sets them.
    /// </summary>
    public float minBoundX;
    public float maxBoundX;
    public float minBoundY;
    public float maxBoundY;

    public Canvas myCanvas;
    public RectTransform myCanvasRectTransform;
    public RectTransform myRectTransform;
    public CanvasGroup myGroup;

    private void Awake()
    {
        this.Initialize();
    }

    private void Initialize()
    {
        if (base.gameObject.GetComponentInParent<Canvas>())
        {
            myCanvas = base.gameObject.GetComponentInParent<Canvas>();
            myCanvasRectTransform = myCanvas.GetComponent<RectTransform>();
        }
        else
        {
            Debug.LogError("[" + base.name + "] is not initialize");
        }

        if (myCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            // Each bound is the canvas edge in world units (its centre minus or plus half its
            // scaled size), pushed 1000 further out. Example: centre x 960, width 1920 and scale 1
            // give minBoundX -1000 and maxBoundX 2920.
            minBoundX = (myCanvasRectTransform.position.x - (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2f) - 1000f;
            maxBoundX = (myCanvasRectTransform.position.x + (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2f) + 1000f;
            minBoundY = (myCanvasRectTransform.position.y - (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2f) - 1000f;
            maxBoundY = (myCanvasRectTransform.position.y + (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2f) + 1000f;
        }
        else if (myCanvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            minBoundX = (myCanvasRectTransform.position.x - (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2f) - 1000f;
            maxBoundX = (myCanvasRectTransform.position.x + (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2f) + 1000f;
            minBoundY = (myCanvasRectTransform.position.y - (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2f) - 1000f;
            maxBoundY = (myCanvasRectTransform.position.y + (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2f) + 1000f;
        }
        else if (myCanvas.renderMode == RenderMode.WorldSpace)
        {
            // World-space canvases also add half the screen size in pixels on each side.
            minBoundX = -Screen.width / 2 + (myCanvasRectTransform.position.x - (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2f - 1000f);
            maxBoundX = Screen.width / 2 + (myCanvasRectTransform.position.x + (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2f + 1000f);
            minBoundY = -Screen.height / 2 + (myCanvasRectTransform.position.y - (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2f - 1000f);
            maxBoundY = Screen.height / 2 + (myCanvasRectTransform.position.y + (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2f + 1000f);
        }

        myRectTransform = base.GetComponent<RectTransform>();

        // Fades drive CanvasGroup alpha, so one is added when the panel has none.
        if (base.GetComponent<CanvasGroup>() == null)
        {
            myGroup = base.gameObject.AddComponent<CanvasGroup>();
        }
        else
        {
            myGroup = base.GetComponent<CanvasGroup>();
        }

        if (myRectTransform == null)
        {
            Debug.LogError("No Rect Transform is found.");
        }
        else
        {
            if (originPos == Vector3.zero)
            {
                originPos = myRectTransform.position;
            }
            originRot = myRectTransform.rotation;
            originSize = myRectTransform.sizeDelta;
        }
    }

    /// <summary>
    /// Looks up the sibling model on the first call and caches it for later calls.
    /// </summary>
    public UISystemModel UISystemModel()
    {
        if (uiSystemModel == null)
        {
            uiSystemModel = base.gameObject.GetComponent<UISystemModel>();
        }
        return uiSystemModel;
    }

    public void SetActive(bool _isActive)
    {
        this.isActive = _isActive;
        this.UISystemModel().SetActive(isActive);
    }
}
