/// <summary>
/// Selects regular play, tutorial or story mode, valued 0 to 2.
/// </summary>
public enum GamePlayMode
{
	INGAME,
	TUTORIAL,
	STORYMODE
}
