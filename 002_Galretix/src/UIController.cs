using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class TempUISystem
{
	public string name;
	/// <summary>
	/// isGroup picks which field is used: uiSystems when true, otherwise uiSystem.
	/// </summary>
	public bool isGroup;
	public bool isIndividual;
	public UISystemView uiSystem;
	public List<UISystemView> uiSystems;
	public TransitionType transitionType;
	public LeanTweenType movementType;
	public bool isCustom;
	public SlideInDirection transitionSlideIn;
	public SlideOutDirection transitionSlideOut;
	public PopDirection popDirection;
	public Vector2 customPos;
	public int transitionSpeed = 6;
	/// <summary>
	/// In a group, element j waits delayTime * j; e.g. 0.1 gives 0, 0.1, 0.2.
	/// </summary>
	public float delayTime;	//The delay between each object(GROUP) in the group

	public TempUISystem(){}

	/// <summary>
	/// Initializes a new instance of the <see cref="TempUISystem"/> class.
	/// </summary>
	/// <param name="_name">Name.</param>
	/// <param name="_system">System.</param>
	/// <param name="_type">Type.</param>
	/// <param name="_leanTween">Lean tween.</param>
	public TempUISystem(string _name, UISystemView _system, TransitionType _type, LeanTweenType _leanTween)
	{
		name = _name;
		isGroup = false;
		isIndividual = false;
		uiSystem = _system;
		transitionType = _type;
		movementType = _leanTween;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TempUISystem"/> class.
	/// </summary>
	/// <param name="_name">Name.</param>
	/// <param name="_systems">Systems.</param>
	/// <param name="_type">Type.</param>
	/// <param name="_leanTween">Lean tween.</param>
	public TempUISystem(string _name, List<UISystemView> _systems, TransitionType _type, LeanTweenType _leanTween)
	{
		name = _name;
		isGroup = true;
		isIndividual = false;
		uiSystems = _systems;
		transitionType = _type;
		movementType = _leanTween;
	}

	/// <summary>
	/// Sets the slide.
	/// </summary>
	/// <param name="_in">In.</param>
	/// <param name="_out">Out.</param>
	public void SetSlide(SlideInDirection _in, SlideOutDirection _out)
	{
		transitionSlideIn = _in;
		transitionSlideOut = _out;
	}

	/// <summary>
	/// Sets the pop.
	/// </summary>
	/// <param name="_direction">Direction.</param>
	public void SetPop(PopDirection _direction)
	{
		popDirection = _direction;
	}

	/// <summary>
	/// Sets the is custom.
	/// </summary>
	/// <param name="_isCustom">If set to <c>true</c> is custom.</param>
	/// <param name="_customPos">Custom position.</param>
	public void SetIsCustom(bool _isCustom, Vector2 _customPos)
	{
		isCustom = _isCustom;
		customPos = _customPos;
	}

	/// <summary>
	/// Sets the speed.
	/// </summary>
	/// <param name="_speed">Speed.</param>
	public void SetSpeed(int _speed)
	{
		transitionSpeed = _speed;
	}

	/// <summary>
	/// Sets the time of delay.
	/// </summary>
	/// <param name="_time">Time.</param>
	public void SetDelayTime(float _time)
	{
		delayTime = _time;
	}
}

public class UISystemController : MonoBehaviour 
{
	/// <summary>
	/// Entries are matched by name; every entry with a requested name is applied.
	/// </summary>
	public List<TempUISystem> allUI = new List<TempUISystem>(1);
	Dictionary<string, System.Action> OnCompleteTransition = new Dictionary<string, System.Action>();

	/// <summary>
	/// A null entry is created for each name so += works and later lookups by name never throw,
	/// even with a null callback.
	/// </summary>
	void AddOnCompleteTransition(System.Action _callback, params string[] _names)
	{
		foreach (string s in _names) {
			if (!OnCompleteTransition.ContainsKey(s)){
				OnCompleteTransition.Add(s, null);
			}

			if (_callback != null) {
				// Removed first, so a callback given again is held once and the views' removal finds it.
				OnCompleteTransition[s] -= _callback;
				OnCompleteTransition[s] += _callback;
			}
		}
	}

	/// <summary>
	/// Only changes the stored delegate; views keep what they were given until the next activation
	/// rebinds them.
	/// </summary>
	public void RemoveOnCompleteTransition(System.Action _callback, params string[] _names)
	{
		foreach (string s in _names) {
			if (OnCompleteTransition.ContainsKey(s)){
				OnCompleteTransition[s] -= _callback;
			}
		}
	}

	/// <summary>
	/// Removes the on complete transition on all names.
	/// </summary>
	/// <param name="_names">Names.</param>
	public void ClearOnCompleteTransition(params string[] _names)
	{
		foreach (string s in _names) {
			// The name is re-added as an empty entry on its next activation.
			OnCompleteTransition.Remove(s);
		}
	}

	public void ActivateUI(bool _isActive, System.Action _callback, params string[] _names)
	{
		// With no entries, nothing is shown or hidden and no callback is registered.
		if (allUI.Count == 0) {
			Debug.LogError ("No UI is assign");
		} else {
			SetUISystem(_isActive, _callback, _names);
		}
	}

	void SetUISystem(bool _isActive, System.Action _callback, params string[] _names)
	{
		// Must run before the loop, because it guarantees every name has an entry in
		// OnCompleteTransition.
		AddOnCompleteTransition(_callback, _names);

		// Names with no matching entry still get an entry in OnCompleteTransition but affect no
		// view.
		foreach (TempUISystem list in allUI) {
			foreach (string s in _names){
				if (list.name == s) {
					if (!list.isGroup) {
						if (list.uiSystem != null) {
							// Removing before adding keeps repeated activations from attaching the
							// same delegate twice.
							list.uiSystem.OnComplete -= OnCompleteTransition [s];
							list.uiSystem.OnComplete += OnCompleteTransition [s];
							// Settings are copied on every call, so edits to the entry take effect
							// at the next activation.
							list.uiSystem.transitionType = list.transitionType;
							list.uiSystem.movementType = list.movementType;
							list.uiSystem.isCustom = list.isCustom;
							list.uiSystem.transitionSlideIn = list.transitionSlideIn;
							list.uiSystem.transitionSlideOut = list.transitionSlideOut;
							list.uiSystem.popDirection = list.popDirection;
							list.uiSystem.customPos = list.customPos;
							list.uiSystem.transitionSpeed = list.transitionSpeed;
							list.uiSystem.delayTime = list.delayTime;
							// Starts the transition only after all settings are copied, so it uses
							// the current ones.
							list.uiSystem.SetActive (_isActive);
						}
					}else
					{
						// Null elements are skipped but still count toward j, so later elements
						// keep their delay.
						for (int j = 0; j < list.uiSystems.Count; j++) {
							if(list.uiSystems[j] != null)
							{
								list.uiSystems[j].OnComplete -= OnCompleteTransition[s];
								list.uiSystems[j].OnComplete += OnCompleteTransition[s];
								list.uiSystems[j].transitionType = list.transitionType;
								list.uiSystems[j].movementType = list.movementType;
								list.uiSystems[j].isCustom = list.isCustom;
								list.uiSystems[j].transitionSlideIn = list.transitionSlideIn;
								list.uiSystems[j].transitionSlideOut = list.transitionSlideOut;
								list.uiSystems[j].popDirection = list.popDirection;
								list.uiSystems[j].customPos = list.customPos;
								list.uiSystems[j].transitionSpeed = list.transitionSpeed;
								list.uiSystems[j].delayTime = list.delayTime * j;
								list.uiSystems[j].SetActive(_isActive);
							}
						}
					}
				}
			}
		}
	}
}
