/// <summary>
/// Switch for drawing the court's cells in the editor; GameCore turns it off, and nothing here draws them.
/// </summary>
public static class GridDebugger
{
    /// <summary>True to draw the cell lines.</summary>
    public static bool IsDebugEnabled;
}
