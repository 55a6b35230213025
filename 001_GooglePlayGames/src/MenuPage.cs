/// <summary>
/// Identifies each menu screen; NONE is 0, the default value.
/// </summary>
public enum MenuPage{
	NONE,
	MAIN,
	TEAM,
	STADIUM,
	SLOT_MECHINE,
	TOUCH_TO_PLAY,
	EFFECT,
	INVENTORY_MENU,
	TUTORIAL,
	GAME_ROUND,
	INVENTORY_GALLERY,
	INGAME,
	CREDITS,
	STORY_MODE
}
