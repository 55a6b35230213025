using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An on/off switch. Tapping it flips the state and raises OnStateChange; setting State from code
/// only updates what is shown.
/// </summary>
public class TogglePanel : MonoBehaviour
{
    [SerializeField]
    private Text label;

    private bool state;

    public event Action<bool> OnStateChange;

    public bool State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            label.text = value ? "ON" : "OFF";
        }
    }

    /// <summary>
    /// The switch's button handler.
    /// </summary>
    public void Toggle()
    {
        State = !State;
        if (OnStateChange != null)
        {
            OnStateChange(State);
        }
    }
}
