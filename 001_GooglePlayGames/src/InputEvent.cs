/// <summary>
/// Input kinds: movement, plus strong and weak buttons with down, hold and up phases.
/// </summary>
public enum InputEvent
{
	NONE,
	MOVEMENT,
	STRONG_BUTTON,
	WEAK_BUTTON,
	STRONG_BUTTON_DOWN,
	WEAK_BUTTON_DOWN,
	STRONG_BUTTON_HOLD,
	WEAK_BUTTON_HOLD,
	STRONG_BUTTON_UP,
	WEAK_BUTTON_UP
}
