/*
 * Presents a scrollable story map of nodes joined by paths, and runs every visual step through one
 * action queue. Public calls such as ShowLevelDetails, MoveFocusTo, RevealPathTo, Unlock and the
 * message-box methods wrap their work in an Action and pass it to Enqueue. ResolveQueue runs the
 * head of the queue and locks scrolling; each action must end by calling ResolveQueue so the next
 * one can start. Init must run first: it wires the data lookups and callbacks, sets isInit and
 * then calls InvalidateNodes, which returns early until isInit is set. In play mode, Update
 * deactivates nodes and path pieces that lie horizontally outside the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

[ExecuteInEditMode]
public class PlayerProgressView : MonoBehaviour {
	/// <summary>
	/// Scroll speed in content pixels per second for animated focus moves. With the duration cap
	/// below, a 2160-pixel jump would take 1.13 s but is clamped to 0.67 s.
	/// </summary>
	const int FOCUS_TRANSITION_SPEED = 1910;
	const float MAX_FOCUS_TRANSITION_DURATION = 0.67f;
	const int PATH_GROW_SPEED = 800;
	const bool isVerbose = false;

	[SerializeField] ScrollRect scrollRect;
	[SerializeField] RectTransform nodeContainer;
	[SerializeField] LevelDetailDialog normalLevelDetailDialog;
	[SerializeField] LevelDetailDialog finalLevelDetailDialog;
	[SerializeField] EventDetailDialog eventDetailDialog;
	[SerializeField] LevelRewardDialog levelRewardDialog;
	[SerializeField] Canvas canvas;

	public List<PlayerProgressNode> nodes = new List<PlayerProgressNode>();
	public List<PlayerProgressPath> paths = new List<PlayerProgressPath>();

	Action<int> onNodeSelectedCallback;
	Action<int> onRegionChangedCallback;

	/// <summary>
	/// First-in, first-out list of pending actions. The head stays queued while it runs and is
	/// removed only when it calls ResolveQueue.
	/// </summary>
	Queue<Action> eventQueue;
	/// <summary>
	/// The action that ResolveQueue started last. It is compared by reference with the queue head
	/// to tell an action that has run from one that has not yet started.
	/// </summary>
	Action activeEvent;

	Func<int, int> ratingOutputter;
	Func<int, LevelData> levelDataOutputter;

	bool isInit = false;
	/// <summary>
	/// Set while queued actions are running; OnNodeSelected ignores taps while it is true.
	/// </summary>
	bool isTransitioning = false;

	public Canvas Canvas { get { return canvas; } }
	/// <summary>
	/// Returns at once on a second call, so the callbacks are added only once. isInit is set before
	/// InvalidateNodes is called, because that method does nothing until isInit is true.
	/// </summary>
	public void Init(int currentPlayHeadId, Func<int, LevelData> levelDataOutputter, Func<int, int> ratingOutputter, Action<int> onNodeSelectedCallback, Action<int> onRegionChangedCallback) {
		if (isInit) {
			return;
		}

		this.ratingOutputter = ratingOutputter;
		this.levelDataOutputter = levelDataOutputter;
		this.onNodeSelectedCallback += onNodeSelectedCallback;
		this.onRegionChangedCallback += onRegionChangedCallback;
		eventQueue = new Queue<Action>();
		// Falls back to a ScrollRect on this object when none is assigned in the inspector.
		scrollRect = scrollRect != null ? scrollRect : GetComponent<ScrollRect>();
		scrollRect.onValueChanged.AddListener(OnMapPositionChanged);

		for (int i = 0; i < nodes.Count; i++) {
			nodes[i].RegisterOnSelectedCallback(OnNodeSelected);
		}

		normalLevelDetailDialog.Init();
		finalLevelDetailDialog.Init();
		eventDetailDialog.Init();
		levelRewardDialog.Init();
		isInit = true;
		InvalidateNodes(currentPlayHeadId);
	}

	/// <summary>
	/// Sets every node and path to its state for the play head, without animation. A node is
	/// unlocked when its list index is at or before currentPlayHeadId, or when its level's rating,
	/// looked up by node id, is above zero. For example, with play head 3, node 5 stays locked
	/// unless it is rated. Path i-1 joins node i-1 to node i, so it is revealed or hidden by the
	/// same test as node i; node 0 has no incoming path.
	/// </summary>
	public void InvalidateNodes(int currentPlayHeadId) {
		if (!isInit) {
			return;
		}

		for (int i = 0; i < nodes.Count; ++i) {
			int id = nodes[i].id;

			if (i <= currentPlayHeadId || ratingOutputter(id) > 0) {
				nodes[i].Unlock(true);
			} else {
				nodes[i].Lock();
			}

			nodes[i].Invalidate(levelDataOutputter(id), ratingOutputter(id));
			
			if (i > 0 && i <= paths.Count) {
				if (i <= currentPlayHeadId || ratingOutputter(id) > 0) {
					paths[i - 1].Reveal(null, null, true);
				} else {
					paths[i - 1].Hide();
				}
			}
		}
	}

	/// <summary>
	/// Uses the final-level dialog when the level is marked last. The dialog gets ResolveQueue as
	/// its close callback, so the queue waits until the dialog is dismissed.
	/// </summary>
	public void ShowLevelDetails(LevelData data, int rating, Action onPlayCallback) {
		LevelDetailDialog targetDialog = data.isLast ? finalLevelDetailDialog : normalLevelDetailDialog;
		Enqueue(() => targetDialog.Show(data, rating, onPlayCallback, ResolveQueue));
	}

	/// <summary>
	/// When the event has a cost, the queued action shows the dialog and then sets the coin bar to
	/// Static. Closing the dialog first sets the bar back to Dynamic and then resolves the queue.
	/// Delegates combined with + run in the order they were added.
	/// </summary>
	public void ShowEventDetails(LevelData data, Action onUnlockCallback) {
		bool isHaveCost = (data.cost > 0);
		Action hideCoinBarAction = null;
		if (isHaveCost) {
			hideCoinBarAction += () => CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);
		}
		Action delegateAction = () => {
			eventDetailDialog.Show(data, onUnlockCallback, hideCoinBarAction + ResolveQueue);
		};
		if (isHaveCost) {
			delegateAction += () => CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Static);
		}
		Enqueue(delegateAction);
	}

	public void ShowReward(LevelData data, int current_rating, int previous_rating, List<StoryRewardData> rewardData, Action onClaimCallback) {
		Enqueue(() => levelRewardDialog.Show(data, current_rating, previous_rating, rewardData, onClaimCallback, ResolveQueue));
	}

	/// <summary>
	/// Closes all four dialogs immediately, without going through the queue.
	/// </summary>
	public void HideActiveDetails() {
		normalLevelDetailDialog.Close();
		finalLevelDetailDialog.Close();
		eventDetailDialog.Close();
		levelRewardDialog.Close();
	}

	/// <summary>
	/// Converts a node to its screen-width region by dividing its anchored x by the viewport width
	/// and flooring. A node at x = 2500 in a 1080-wide viewport is in region 2. The id is clamped
	/// only at the top, to the last node.
	/// </summary>
	public void MoveFocusTo(int id, bool isInstant = false, Action onCompleteCallback = null) { 
		RectTransform target = (RectTransform) nodes[Mathf.Min(id, nodes.Count - 1)].transform;
		Rect viewport = scrollRect.viewport.rect;
		int targetRegion = Mathf.FloorToInt(target.anchoredPosition.x/viewport.width);

		MoveFocusToRegion(targetRegion, isInstant, onCompleteCallback);
	}

	public void MoveFocusToRegion(int region, bool isInstant = false, Action onCompleteCallback = null) {
		// The coroutine gets ResolveQueue appended to the caller's callback, so the next action
		// starts once the scroll has finished.
		Enqueue(() => StartCoroutine(DoMoveFocusTo(region, isInstant, onCompleteCallback + ResolveQueue)));
	}

	/// <summary>
	/// Queues the reveal of paths[id - 1], the path leading into node id, so id must be at least 1.
	/// </summary>
	public void RevealPathTo(int id, Action onCompleteCallback) {
		Debug.Log(id);
		Enqueue(() => StartCoroutine(DoRevealPathTo(id, onCompleteCallback + ResolveQueue)));
	}

	public void Unlock(int id, bool isInstant = false, Action onCompleteCallback = null) {
		Debug.Log("id: " + id);
		Enqueue(() => nodes[id].Unlock(isInstant, onCompleteCallback + ResolveQueue));
	}

	/// <summary>
	/// Marks as active only the node whose id matches, then resolves the queue at once.
	/// </summary>
	public void MarkAsActive(int id) {
		Action hideCoinBarAction = () => ChangeActiveNode(id);
		hideCoinBarAction += ResolveQueue;
		Enqueue(hideCoinBarAction);
	}

	/// <summary>
	/// Runs any callback in queue order. The callback is treated as synchronous, since ResolveQueue
	/// runs right after it.
	/// </summary>
	public void QueuedInvocation(Action callback) {
		Enqueue(callback + ResolveQueue);
	}

	/// <summary>
	/// Both the OK button and the back-navigation event close the box, run onOKCallback and resolve
	/// the queue, so either way the queue moves on.
	/// </summary>
	public void ShowClearRegionMessageBox(string title, string description, Action onOKCallback) {
		Action invokeAction = () => {
			MessageEvent messageBox = MessageBox.ShowMessageOk(canvas, "Prefabs/UI/MessageBox/MessageBoxRegionClear", title, description, (MessageEvent e_ok) => {
				CloseMessageBox(isPositive: true, e: e_ok);
				if (onOKCallback != null) onOKCallback();
				ResolveQueue();
			});

			Singleton<BackNavigation>.Instance.RegisterEvent(() => {
				CloseMessageBox(true, messageBox);
				if (onOKCallback != null) onOKCallback();
				ResolveQueue();
			});
		};

		Enqueue(invokeAction);
	}

	/// <summary>
	/// Follows the same pattern as the region message box, with the back action treated as No.
	/// </summary>
	public void ShowYesNoMessageBox(string title, string description, Action onYesCallback, Action onNoCallback) {
		Action invokeAction = () => {
			MessageEvent messageBox = MessageBox.ShowMessageYesNo(canvas, title, description, (MessageEvent e_yes) => {
				CloseMessageBox(isPositive: true, e: e_yes);
				if (onYesCallback != null) onYesCallback();
				ResolveQueue();
			}, (MessageEvent e_no) => {
				CloseMessageBox(isPositive: false, e: e_no);
				if (onNoCallback != null) onNoCallback();
				ResolveQueue();
			});

			Singleton<BackNavigation>.Instance.RegisterEvent(() => {
				CloseMessageBox(false, messageBox);
				if (onNoCallback != null) onNoCallback();
				ResolveQueue();
			});
		};

		Enqueue(invokeAction);
	}

	/// <summary>
	/// Removes the back-navigation event that was registered with the box, plays the confirm or
	/// back sound, and then closes the box.
	/// </summary>
	private void CloseMessageBox(bool isPositive, MessageEvent e) {
		Singleton<BackNavigation>.Instance.RemoveEvent();
		GameAudio.Instance.Play(isPositive ? UISoundEffect.SOFT_BUTTON : UISoundEffect.BACK_BUTTON);
		MessageBox.Close(e);
	}

	/// <summary>
	/// Reports the nearest region: the size of the content's x offset divided by the viewport
	/// width, rounded. Content at x = -1700 with width 1080 gives 1.57, so region 2. Unlike
	/// MoveFocusTo, this rounds rather than floors.
	/// </summary>
	private void OnMapPositionChanged(Vector2 position) {
		Rect viewport = scrollRect.viewport.rect;
		int activeRegion = Mathf.RoundToInt(Mathf.Abs(scrollRect.content.anchoredPosition.x)/viewport.width);
		if (onRegionChangedCallback != null) {
			onRegionChangedCallback(activeRegion);
		}
	}

	private void ChangeActiveNode(int id) {
		for (int i = 0; i < nodes.Count; ++i) {
			nodes[i].MarkAsActive(nodes[i].id == id);
		}
	}

	/// <summary>
	/// Turns a region index into a ScrollRect normalized position. Horizontally, the region's left
	/// edge (region * viewport width) is divided by the scrollable width (content width minus
	/// viewport width). For a 4320-wide map, a 1080 viewport and region 2, that is 2160 / 3240 =
	/// 0.667. Vertically the formula reduces to 0.5, which centers the view. A non-positive
	/// scrollable size maps to 0 so there is no division by zero.
	/// </summary>
	private IEnumerator DoMoveFocusTo(int activeRegion, bool isInstant, Action onCompleteCallback) {
		Rect map = scrollRect.content.rect;
		Rect viewport = scrollRect.viewport.rect;

		Vector2 viewportCenter = new Vector2(
			0.0f,
			viewport.height * 0.5f
		);

		Vector2 deltaSize = new Vector2(
			map.width - viewport.width,
			map.height - viewport.height
		);

		Vector2 focusPoint = new Vector2(
			activeRegion * viewport.width,
			map.height * 0.5f
		);

		Vector2 targetNormalizedPosition = new Vector2(
			(deltaSize.x <= 0.0f) ? (0.0f) : (focusPoint.x / deltaSize.x),
			(deltaSize.y <= 0.0f) ? (0.0f) : (-(viewportCenter.y - focusPoint.y) / deltaSize.y)
		);

		Log("activeRegion: " + activeRegion);
		
		// The normalized difference is scaled back to pixels, so the tween's duration depends on
		// the real distance travelled.
		Vector2 deltaPosition = targetNormalizedPosition - scrollRect.normalizedPosition;
		deltaPosition.x *= deltaSize.x;
		deltaPosition.y *= deltaSize.y;

		Log("targetNormalizedPosition: " + targetNormalizedPosition);
		Log("scrollRect.normalizedPosition: " + scrollRect.normalizedPosition);

		bool isDone = false;
		if (isInstant) {
			scrollRect.normalizedPosition = targetNormalizedPosition;
			isDone = true;
		} else {
			// Duration is distance over speed, then capped. A 1080 px move takes 0.565 s; anything
			// longer than about 1280 px takes the 0.67 s cap.
			float transitionDuration = Mathf.Min(MAX_FOCUS_TRANSITION_DURATION, deltaPosition.magnitude/FOCUS_TRANSITION_SPEED);

			LeanTween.value(gameObject, scrollRect.normalizedPosition, targetNormalizedPosition, transitionDuration)
			.setEase(LeanTweenType.easeOutSine)
			.setOnUpdate((Vector2 val) => {
				scrollRect.normalizedPosition = val;
			})
			.setOnComplete(() => {
				isDone = true;
			});
		}

		while (!isDone) yield return null;
		
		if (onCompleteCallback != null) {
			onCompleteCallback();
		}
	}

	/// <summary>
	/// Waits frame by frame for the path's reveal animation to report completion. The progress
	/// callback is left empty.
	/// </summary>
	private IEnumerator DoRevealPathTo(int id, Action onCompleteCallback) {
		bool isDone = false;
		paths[id - 1].Reveal(() => {
			isDone = true;
		}, (progress) => {
		});

		while (!isDone) yield return null;

		if (onCompleteCallback != null) {
			onCompleteCallback();
		}

		yield break;
	}

	/// <summary>
	/// Starts the queue only when this action is the only entry. Otherwise an action is already
	/// running, and this one waits for that action's ResolveQueue call.
	/// </summary>
	private void Enqueue(Action action) {
		eventQueue.Enqueue(action);

		if (eventQueue.Count == 1) {
			ResolveQueue();
		}
	}

	/// <summary>
	/// The head of the queue is activeEvent itself only after it has run, so matching it means "just
	/// finished". It is then dequeued and the next action starts. Every queued action must end by
	/// calling ResolveQueue, or the queue stalls and map interaction stays locked.
	/// </summary>
	private void ResolveQueue() {
		if (eventQueue.Count > 0) {
			if (ReferenceEquals(eventQueue.Peek(), activeEvent)) {
				eventQueue.Dequeue();
				ResolveQueue();
			} else {
				// Scrolling is locked before each action starts, so the map cannot be dragged
				// during queued animations or dialogs.
				LockInteraction();

				activeEvent = eventQueue.Peek();
				activeEvent();
			}
		} else {
			UnlockInteraction();
		}
	}

	private void LockInteraction() {
		Log("LockInteraction");
		isTransitioning = true;
		scrollRect.horizontal = false;
		scrollRect.vertical = false;
	}

	/// <summary>
	/// Restores only horizontal scrolling; vertical scrolling stays disabled after the first lock.
	/// </summary>
	private void UnlockInteraction() {
		Log("UnlockInteraction");
		isTransitioning = false;
		scrollRect.horizontal = true;
	}

	private void OnNodeSelected(int id) {
		if (isTransitioning) {
			return;	
		}

		if (onNodeSelectedCallback != null) {
			onNodeSelectedCallback(id);
		}
	}

	/// <summary>
	/// Realigns the paths on both sides of each node whose transform has changed, so moving one
	/// node stretches both its incoming and outgoing paths. The loop stops once i reaches
	/// paths.Count.
	/// </summary>
	private void AlignAllPaths() {
		for (int i = 0; i < nodes.Count; ++i) {
			// make sure there are enough paths before accessing
			if (i >= paths.Count) {
				break;
			}

			// align only if the node is moved
			if (nodes[i].transform.hasChanged) {
				if (i > 0) {
					AlignPath(paths[i - 1], nodes[i - 1], nodes[i]);
				}

				if (i < nodes.Count - 1) {
					AlignPath(paths[i], nodes[i], nodes[i + 1]);
				}
			}
		}
	}

	/// <summary>
	/// Places the path at the start node, sets its width to the distance between the nodes, and
	/// rotates it by the signed angle from the x axis. A translation of (100, 100) gives width
	/// 141.4 and 45 degrees. (100, -100) has a negative cross product and gives -45 degrees.
	/// </summary>
	private void AlignPath(PlayerProgressPath path, PlayerProgressNode from, PlayerProgressNode to) {
		Vector2 fromPosition = ((RectTransform) from.transform).anchoredPosition;
		Vector2 toPosition = ((RectTransform) to.transform).anchoredPosition;

		// calculate distance, direction, and orientation
		Vector2 translation = toPosition - fromPosition;

		// apply data
		RectTransform pathTransform = ((RectTransform) path.transform);
		pathTransform.anchoredPosition = fromPosition;

		Vector2 sizeDelta = pathTransform.sizeDelta;
		sizeDelta.x = translation.magnitude;
		pathTransform.sizeDelta = sizeDelta;

		int rotationSign = Vector3.Cross(Vector2.right, translation).z < 0.0f ? -1 : 1;
		pathTransform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationSign * Vector2.Angle(Vector2.right, translation));
	}

	/// <summary>
	/// The body is empty, so no Log call in this class produces output.
	/// </summary>
	private void Log(object obj) {
	}

	// a more naive optimization that ignores the boundaries and simply enable and disable outside of the screen
	private void Update() {
		// ExecuteInEditMode makes Update run in the editor too; culling is skipped there, so
		// objects are not switched on and off while editing.
		if (!Application.isPlaying) {
			return;
		}

		// Only horizontal extents are compared. An object is deactivated when its rect, centered
		// on its screen position, lies entirely to the left or right of the camera's pixel rect.
		Rect cameraCulling = canvas.worldCamera.pixelRect;

		foreach (PlayerProgressNode node in nodes) {
			RectTransform rectTransform = (RectTransform) node.transform;
			Rect nodeCulling = rectTransform.rect;
			nodeCulling.center += (Vector2) canvas.worldCamera.WorldToScreenPoint(rectTransform.position);
			if (nodeCulling.xMin > cameraCulling.xMax || nodeCulling.xMax < cameraCulling.xMin) {
				node.gameObject.SetActive(false);
			} else {
				node.gameObject.SetActive(true);
			}
		}

		foreach (PlayerProgressPath path in paths) {
			List<PlayerProgressPathComponent> components = path.Components;
			foreach (PlayerProgressPathComponent component in components) {
				RectTransform rectTransform = (RectTransform) component.transform;
				Rect pathCulling = rectTransform.rect;
				pathCulling.center += (Vector2) canvas.worldCamera.WorldToScreenPoint(rectTransform.position);
				if (pathCulling.xMin > cameraCulling.xMax || pathCulling.xMax < cameraCulling.xMin) {
					component.gameObject.SetActive(false);
				} else {
					component.gameObject.SetActive(true);
				}
			}
		}
	}
}
