/// <summary>
/// Movement kinds for a character, with NONE as the zero default.
/// </summary>
public enum MovementType
{
	NONE,
	FACING,
	FORWARD,
	SIDE_STEP,
	BACKWARD
}
