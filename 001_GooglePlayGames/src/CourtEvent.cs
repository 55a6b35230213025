/// <summary>
/// Court-contact states, with NONE as the default value 0.
/// </summary>
public enum CourtEvent
{
	NONE,
	INNER_COURT,
	OUTER_COURT
}
