using UnityEngine;

/// <summary>
/// The court split into cells for placing players and aiming the ball: 5 columns by 8 rows, cell 0 at the far
/// corner of PLAYER_2's side (+z) and cell + 5 one row toward PLAYER_1's side (-z). Rows 1-3 and 4-6, columns
/// 1-3 are the inner court; row 0, row 7 and columns 0 and 4 lie outside its lines. Each cell has 3 x 3
/// sub-cells numbered the same way (sub-cell + 3 is one sub-row toward -z). The object sits on the net's centre.
/// </summary>
public class Grid : MonoBehaviour
{
    private const int Columns = 5;
    private const int Rows = 8;

    /// <summary>Width of the inner court (x), in metres.</summary>
    public float CourtWidth = 6.1f;

    /// <summary>Length of the inner court (z) from back line to back line, in metres.</summary>
    public float CourtLength = 13.4f;

    private float CellWidth { get { return CourtWidth / 3f; } }

    private float CellLength { get { return CourtLength / 6f; } }

    /// <summary>The inner half court on the +z side of the net.</summary>
    public Bounds InnerHalfCourtBounds
    {
        get { return new Bounds(transform.position + new Vector3(0f, 0f, CourtLength * 0.25f), new Vector3(CourtWidth, 0f, CourtLength * 0.5f)); }
    }

    /// <summary>The whole grid's half on the +z side of the net, inner court and surroundings.</summary>
    public Bounds HalfCourtBounds
    {
        get { return new Bounds(transform.position + new Vector3(0f, 0f, CellLength * Rows * 0.25f), new Vector3(CellWidth * Columns, 0f, CellLength * Rows * 0.5f)); }
    }

    /// <summary>True when the point is on or inside the inner court's lines.</summary>
    public bool IsWithinInnerCourt(Vector3 position)
    {
        Vector3 local = position - transform.position;
        return Mathf.Abs(local.x) <= CourtWidth * 0.5f && Mathf.Abs(local.z) <= CourtLength * 0.5f;
    }

    /// <summary>The cell under the point; points beyond the grid count in its edge cells.</summary>
    public int GetCell(Vector3 position)
    {
        return Row(position) * Columns + Column(position);
    }

    /// <summary>The sub-cell (0-8) of the point within its cell.</summary>
    public int GetSubCell(Vector3 position)
    {
        Vector3 local = position - transform.position;
        int column = Mathf.Clamp(Mathf.FloorToInt((local.x / CellWidth + Columns * 0.5f - Column(position)) * 3f), 0, 2);
        int row = Mathf.Clamp(Mathf.FloorToInt((Rows * 0.5f - local.z / CellLength - Row(position)) * 3f), 0, 2);
        return row * 3 + column;
    }

    /// <summary>The centre of the cell, on the ground.</summary>
    public Vector3 GetPosition(int cell)
    {
        return GetPosition(cell, 4);
    }

    /// <summary>The centre of the cell's sub-cell, on the ground.</summary>
    public Vector3 GetPosition(int cell, int subCell)
    {
        float column = cell % Columns + (subCell % 3 + 0.5f) / 3f;
        float row = cell / Columns + (subCell / 3 + 0.5f) / 3f;
        return transform.position + new Vector3((column - Columns * 0.5f) * CellWidth, 0f, (Rows * 0.5f - row) * CellLength);
    }

    private int Column(Vector3 position)
    {
        return Mathf.Clamp(Mathf.FloorToInt((position.x - transform.position.x) / CellWidth + Columns * 0.5f), 0, Columns - 1);
    }

    private int Row(Vector3 position)
    {
        return Mathf.Clamp(Mathf.FloorToInt(Rows * 0.5f - (position.z - transform.position.z) / CellLength), 0, Rows - 1);
    }
}
