/// <summary>
/// The side a SLIDE panel leaves to.
/// </summary>
public enum SlideOutDirection
{
    LEFT,
    RIGHT,
    TOP,
    BOTTOM
}
