/// <summary>
/// Collects gameplay and UI enumerations: effect kinds, player roles, actions, camera modes,
/// coin-bar visibility, curves, formations, commands, spline-walker modes, stadiums, stand
/// positions, strength flags, touch phases, UI sounds, virtual-button events and keys, and value
/// types. Every enum here except Strength numbers its members from zero in declaration order.
/// </summary>
public enum EffectType
{
	NONE,
	HIT,
	BALL_TRAIL,
	BALL_GROUND_TRAIL,
	GROUND_IMPACT
}

public enum CharacterRole{
	TEKONG,
	FEEDER,
	STRIKER
}

public enum ActionType
{
	ServeToss,
	ServeKick,
	Spike,
	Sunback,
	BlockNet,
	BlockSideNear,
	BlockSideFar,
	BlockFront,
	BlockHead,
	BlockHeadJump
}

public enum CameraBehavior
{
	CAMERA_ON_SERVE,
	CAMERA_ON_NORMAL
}

public enum CoinBarVisibilityState
{
	Static,
	Dynamic
}

public enum CurveType
{
	LiftUp,
	StrikeSlow,
	StrikeFast
}

public enum FormationState
{
	NONE,
	NORMAL,
	SERVE,
	COUNTER,
	DEFENCE_SERVE,
	DEFENCE_COUNTER
}

public enum GameCommandEvent
{
	BALL,
	MOVE,
	STRONG,
	WEAK
}

public enum SplineWalkerMode
{
	Once,
	Loop,
	PingPong
}

public enum Stadium
{
	Malaysia,
	Thailand,
	Korea
}

public enum StandPositionType
{
	BEST_POSITION,
	NORMAL_POSITION,
	BAD_POSITION
}

/// <summary>
/// The Flags attribute lets Strong (1) and Weak (2) combine, so Strong | Weak equals 3; no member
/// is named for 0.
/// </summary>
[System.Flags]
public enum Strength
{
	Strong = 1 << 0,
	Weak = 1 << 1
}

public enum TouchEvent
{
	TOUCH_END,
	TOUCH_HOLD,
	TOUCH_BEGIN
}

public enum UISoundEffect
{
	BACK_BUTTON,
	GAME_ENTER,
	STADIUM_SCELECT,
	TOUCH_PLAY,
	SLOT_MECHINE_DOWN,
	SLOT_MECHINE_UP,
	UNLOCK_ONEPIECE,
	UNLOCK_FULLPIECES,
	SLOTMACHINE_FAILED,
	SLOTMACHINE_GETCOINS,
	SLOTMACHINE_ROLL,
	COINBAR_ADD,
	COINBAR_DEDUCT,
	SOFT_BUTTON,
	STATS_BUTTON
}

public enum VButtonEvent
{
	BUTTON_DOWN,
	BUTTON_HOLD,
	BUTTON_UP
}

public enum VButtonKey
{
	BUTTON_1,
	BUTTON_2,
	BUTTON_3,
	BUTTON_4
}

public enum ValueType
{
	FLOAT,
	INTEGER,
	BOOLEAN,
	NO_VALUE
}
