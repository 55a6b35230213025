/// <summary>
/// The side a SLIDE panel enters from.
/// </summary>
public enum SlideInDirection
{
    LEFT,
    RIGHT,
    TOP,
    BOTTOM
}
