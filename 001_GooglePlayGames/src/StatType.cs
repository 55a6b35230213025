/// <summary>
/// Column indexes of a member's stats in GameProgress.CustomizeTeamStats.
/// </summary>
public static class StatType
{
    public const int STRENGTH = 0;
    public const int AGILITY = 1;
    public const int INTELELLIGENT = 2;
}
