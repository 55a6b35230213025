/// <summary>
/// The main menu's settings page: the music and sound toggles that OptionsMenu saves in the game config.
/// </summary>
public class MainMenuOptions : OptionsMenu
{
}
