/// <summary>
/// The shape a POP panel shrinks to when hidden (see UISystemModel.PopOutValue).
/// </summary>
public enum PopDirection
{
    HORIZONTAL,
    VERTICAL,
    CENTER,
    REVERSE
}
