/// <summary>
/// Defines separate enumerations of analytics codes for game-flow levels, game results, audio
/// settings, spike moves, gameplay actions, menu screens and inventory purchase scope, each
/// numbered from zero in declaration order.
/// </summary>
public enum AnalyticsGameFlowEvent
{
	Game,
	Round,
	Match
}

public enum AnalyticsGameResult
{
	Win,
	Lose,
	Abort
}

public enum AnalyticsConfigEvent
{
	BGM,
	SFX
}

public enum AnalyticsSpikeEvent
{
	RollSpike,
	Sunback,
	RoundHouse,
	ReverseKick,
	SunbackHigh,
	SpinReverse,
	FrontFlip
}

public enum AnalyticsGameplayEvent
{
	Serve,
	FirstRetrieve,
	Pass,
	NetBlock,
	Shoot
}

public enum AnalyticsMenuEvent
{
	CharacterSelection,
	StadiumSelection,
	BallEffectSelection,
	GameRoundModeSelection,
	InventorySelection,
	InventorySelectedItem,
	LuckyDraw,
	TryOutItem
}

public enum AnalyticsInventoryPurchaseEvent
{
	Piece,
	Remaining,
	All
}
