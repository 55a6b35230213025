/// <summary>
/// Declares a winner callback; slots start at 1, so 0 names no player.
/// </summary>
public delegate void PlayerCallback(PlayerSlot winner);

public enum PlayerSlot
{
	PLAYER_1 = 1,
	PLAYER_2 = 2
}
