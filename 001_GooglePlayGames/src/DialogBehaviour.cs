using UnityEngine.UI;
using UnityEngine;
using Galretix.Framework.Util;


/// <summary>
/// Active frame (dialog).
/// </summary>
public abstract class DialogBehaviour : MonoBehaviour
{
	[SerializeField]private Image overlay;
	[SerializeField]private RectTransform board;
	[SerializeField]private bool allowBackNavigationDimissal = true;
	[SerializeField]private float transitionDuration = 0.5f;
	
	private System.Action onDismissCallback;
	private System.Action onBackNavigationCallback;
	
	private bool isShowing;
	private bool previousBackNavigationState;
	
	
	/// <summary>
	/// Shows this dialog.
	/// </summary>
	/// <param name="onEndDismissCallback">Callback when dialog hide animation is done</param>
	public void Show(System.Action onEndDismissCallback = null)
	{
		if (this.isShowing)
			return;
		
		// The registration happens only under the same flag that guards RemoveEvent in Close, so
		// each Show that registers has a matching removal.
		if (this.allowBackNavigationDimissal)
		{
			if (this.onBackNavigationCallback == null) BackNavigation.Instance.RegisterEvent(new System.Action(Close));
			else BackNavigation.Instance.RegisterEvent(this.onBackNavigationCallback);
		}

		// The prior state is saved so Close can restore it after this dialog overrides it.
		this.previousBackNavigationState = BackNavigation.Instance.IsOn;
		BackNavigation.Instance.IsOn = this.allowBackNavigationDimissal;
		
		
		// Removing before adding keeps the same delegate from being subscribed twice when Show is
		// repeated.
		onDismissCallback -= onEndDismissCallback;
		onDismissCallback += onEndDismissCallback;
		
		TransitionIn();
	}
	
	
	/// <summary>
	/// Shows this dialog.
	/// </summary>
	/// <param name="onBackNavigationCallback">Callback when back navigation button is pressed (e.g. android)</param>
	/// <param name="onEndDismissCallback">Callback when dialog hide animation is done</param>
	public void Show(System.Action onBackNavigationCallback, System.Action onEndDismissCallback)
	{
		this.onBackNavigationCallback -= onBackNavigationCallback;
		this.onBackNavigationCallback += onBackNavigationCallback;
		
		this.Show(onEndDismissCallback);
	}
	
	
	/// <summary>
	/// Closes this dialog.
	/// </summary>
	public void Close()
	{
		if (!this.isShowing)
			return;
		
		
		if (this.allowBackNavigationDimissal) BackNavigation.Instance.RemoveEvent();
		BackNavigation.Instance.IsOn = this.previousBackNavigationState;
		
		this.TransitionOut();
	}
	
	
	protected void TransitionIn()
	{
		this.isShowing = true;
		this.gameObject.SetActive(true);
		
		Color overlayColor = this.overlay.color;
		overlayColor.a = 0;
		this.overlay.color = overlayColor;
		this.board.localScale = Vector3.zero;
		
		// An out-transition still running from a Close is stopped, so its Hide and dismiss
		// callbacks do not follow this show.
		LeanTween.cancel(this.overlay.gameObject);
		LeanTween.cancel(this.board.gameObject);
		LeanTween.alpha(this.overlay.rectTransform, 1, this.transitionDuration);
		LeanTween.scale(this.board, Vector3.one, this.transitionDuration);
		
	}
	
	
	protected void TransitionOut()
	{
		// Cleared at the start of the out-animation, so Close does nothing while the dialog is
		// fading out.
		this.isShowing = false;
		
		LeanTween.alpha(this.overlay.rectTransform, 0, this.transitionDuration);
		// The dismiss callbacks are captured here before the field is cleared below, so they run
		// after Hide, once the scale-out finishes. A null field leaves only Hide.
		LeanTween.scale(this.board, Vector3.zero, this.transitionDuration).setEase(LeanTweenType.easeInBack).onComplete = new System.Action(this.Hide) + this.onDismissCallback;
		this.onDismissCallback = null;
		this.onBackNavigationCallback = null;
	}
	
	protected float TransitionDuration
	{
		get
		{
			return this.transitionDuration;
		}
	}
	
	
	private void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	
	public virtual void Init()
	{
		this.Hide();
	}
}
