/// <summary>
/// Key phases, ordered up (0), hold (1), down (2).
/// </summary>
public enum KeyEvent
{
	KEY_UP,
	KEY_HOLD,
	KEY_DOWN
}
