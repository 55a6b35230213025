/// <summary>
/// Declares an end-of-game callback carrying the winner and match tallies, plus enums for
/// saved-data kind, item category, level type and story reward.
/// </summary>
public delegate void EndGameCallback(PlayerSlot winner, int winMargin, int wonMatches, int perfectMatches);

public enum GameDataType
{
	GAME_CONFIG,
	GAME_PROGRESS
}

public enum ItemType
{
	TeamItem,
	StadiumItem,
	EffectItem,
	CoinItem
}

public enum LevelType
{
	Game,
	Story
}

public enum StoryRewardType
{
	SkillPoint,
	Coin
}
