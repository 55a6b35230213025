/// <summary>
/// Switch for drawing the court's cells in the editor (Grid.OnDrawGizmos).
/// </summary>
public static class GridDebugger
{
    /// <summary>True to draw the cell lines.</summary>
    public static bool IsDebugEnabled;
}
