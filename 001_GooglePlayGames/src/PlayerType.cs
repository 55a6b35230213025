/// <summary>
/// Marks whether a side is controlled by a human or the AI.
/// </summary>
public enum PlayerType
{
	HUMAN,
	AI
}
