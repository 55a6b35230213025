using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gathers the human player's devices (keyboard, touch pad, touch screen, on-screen buttons) into one stream
/// of InputEvents: MOVEMENT with the stick's direction (x to the right, y toward the net), STRONG_BUTTON and
/// WEAK_BUTTON. The human plays PLAYER_1.
/// </summary>
public class InputManager : MonoBehaviour
{
    public KeyBoard keyBoard;
    public VirtualJoypad virtualJoypad;
    public TouchPad touchPad;

    /// <summary>On-screen buttons: the first is the strong attack, the second the weak one.</summary>
    public VirtualButton[] virtualButtons = new VirtualButton[0];

    public KeyCode strongKey = KeyCode.J;
    public KeyCode weakKey = KeyCode.K;

    /// <summary>Raised for each input with its direction (MOVEMENT only) and the player's side.</summary>
    public event Action<InputEvent, Vector2, PlayerSlot> OnInput;

    private void Start()
    {
        if (keyBoard != null)
        {
            keyBoard.ControllerID = PlayerSlot.PLAYER_1;
            keyBoard.onKeyPress = OnKeyPress;
        }
        if (virtualJoypad != null)
        {
            virtualJoypad.setControllerID = PlayerSlot.PLAYER_1;
            virtualJoypad.onTouchPress = OnTouchPress;
        }
        if (touchPad != null)
        {
            touchPad.onTouchPad = (pad, direction) => Raise(InputEvent.MOVEMENT, direction, PlayerSlot.PLAYER_1);
        }
        for (int i = 0; i < virtualButtons.Length; i++)
        {
            virtualButtons[i].setVButtonKey = (VButtonKey)i;
            virtualButtons[i].setControllerID = PlayerSlot.PLAYER_1;
            virtualButtons[i].onButton = OnButton;
        }
    }

    /// <summary>Held arrow or WASD keys steer; the action keys act when released.</summary>
    private void OnKeyPress(Hashtable table, PlayerSlot slot)
    {
        var held = table[KeyEvent.KEY_HOLD] as List<KeyCode>;
        var released = table[KeyEvent.KEY_UP] as List<KeyCode>;
        Vector2 direction = Vector2.zero;
        if (held != null)
        {
            held.ForEach(key => direction += Direction(key));
        }
        if (direction != Vector2.zero)
        {
            Raise(InputEvent.MOVEMENT, Vector2.ClampMagnitude(direction, 1f), slot);
        }
        if (released != null && released.Contains(strongKey))
        {
            Raise(InputEvent.STRONG_BUTTON, Vector2.zero, slot);
        }
        if (released != null && released.Contains(weakKey))
        {
            Raise(InputEvent.WEAK_BUTTON, Vector2.zero, slot);
        }
    }

    /// <summary>A touch starting on the right half of the screen acts: upper quarter strong, lower weak. The left half is the touch pad's.</summary>
    private void OnTouchPress(Hashtable table, PlayerSlot slot)
    {
        var began = table[TouchEvent.TOUCH_BEGIN] as List<Touch>;
        if (began != null)
        {
            foreach (Touch touch in began)
            {
                if (touch.position.x > Screen.width * 0.5f)
                {
                    Raise(touch.position.y > Screen.height * 0.5f ? InputEvent.STRONG_BUTTON : InputEvent.WEAK_BUTTON, Vector2.zero, slot);
                }
            }
        }
    }

    /// <summary>An on-screen button acts when pressed.</summary>
    private void OnButton(Hashtable table, PlayerSlot slot)
    {
        if (table.ContainsKey(VButtonEvent.BUTTON_DOWN))
        {
            var key = (VButtonKey)table[VButtonEvent.BUTTON_DOWN];
            if (key == VButtonKey.BUTTON_1 || key == VButtonKey.BUTTON_2)
            {
                Raise(key == VButtonKey.BUTTON_1 ? InputEvent.STRONG_BUTTON : InputEvent.WEAK_BUTTON, Vector2.zero, slot);
            }
        }
    }

    private static Vector2 Direction(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.UpArrow:
            case KeyCode.W:
                return Vector2.up;
            case KeyCode.DownArrow:
            case KeyCode.S:
                return -Vector2.up;
            case KeyCode.RightArrow:
            case KeyCode.D:
                return Vector2.right;
            case KeyCode.LeftArrow:
            case KeyCode.A:
                return -Vector2.right;
        }
        return Vector2.zero;
    }

    private void Raise(InputEvent inputEvent, Vector2 direction, PlayerSlot slot)
    {
        if (OnInput != null)
        {
            OnInput(inputEvent, direction, slot);
        }
    }
}
