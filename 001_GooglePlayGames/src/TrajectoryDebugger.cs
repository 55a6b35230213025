/// <summary>
/// Switch for drawing the ball's computed paths while debugging.
/// </summary>
public static class TrajectoryDebugger
{
    /// <summary>True to draw the paths.</summary>
    public static bool IsDebugEnabled;
}
