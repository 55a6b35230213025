/// <summary>
/// Holds one leaderboard and six achievement identifiers as string constants; being const, each
/// value is compiled into every call site that uses it, so changing one requires rebuilding those
/// callers.
/// </summary>
public static class GPGSConstants
{
	public const string leaderboard_ranking = "YOUR_LEADERBOARD_RANKING_ID";
	public const string achievement_unlock_first_ball_effects = "YOUR_ACHIEVEMENT_FIRST_BALL_EFFECTS_ID";
	public const string achievement_unlock_first_stadium = "YOUR_ACHIEVEMENT_FIRST_STADIUM_ID";
	public const string achievement_unlock_5_teams = "YOUR_ACHIEVEMENT_5_TEAMS_ID";
	public const string achievement_finish_story_mode_first_time = "YOUR_ACHIEVEMENT_FINISH_STORY_MODE_ID";
	public const string achievement_unlock_5_ball_effects = "YOUR_ACHIEVEMENT_5_BALL_EFFECTS_ID";
	public const string achievement_unlock_first_team = "YOUR_ACHIEVEMENT_FIRST_TEAM_ID";
}
