// Stand-in for LeanTween's LeanTweenType (LeanTween plugin): the ease curves the game picks.

/// <summary>
/// Ease curve of a tween. The numbers are LeanTween 2.x's, since fields of this type are serialized;
/// notUsed (a field's default) eases like linear.
/// </summary>
public enum LeanTweenType
{
    notUsed = 0,
    linear = 1,
    easeInCubic = 5,
    easeOutCubic = 6,
    easeInOutCubic = 7,
    easeInQuart = 8,
    easeInSine = 14,
    easeOutSine = 15,
    easeInExpo = 17,
    easeInBack = 26,
    easeOutBack = 27,
    easeSpring = 32
}
