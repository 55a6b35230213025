/// <summary>
/// How a UISystemView panel is shown and hidden (see UISystemModel).
/// </summary>
public enum TransitionType
{
    SLIDE,
    FADE,
    POP,
    FLIP
}
