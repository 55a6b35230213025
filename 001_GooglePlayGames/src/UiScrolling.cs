using System;
using UnityEngine;

/// <summary>
/// A slot-machine reel: the carousel of UiScrolling2 spun one cell at a time. Each move waits
/// MaxTransitionTime / (moves left), so the reel slows down and the last move takes
/// MaxTransitionTime; the cell showing when it stops is announced as the selection.
/// </summary>
public class UiScrolling : UiScrolling2
{
    /// <summary>
    /// The moves left in the spin. A cell made while it is n comes to the main slot after n more
    /// moves, when the main slot is n slots from the end.
    /// </summary>
    public int MoveSlot;

    /// <summary>
    /// The time of the last move; earlier moves are shorter.
    /// </summary>
    public float MaxTransitionTime = 0.5f;

    private int direction;
    private float nextMoveTime;

    /// <summary>
    /// Spins the reel speed cells towards direction (positive moves the cells towards the first
    /// slot), starting over if it is spinning.
    /// </summary>
    public void KeyTriggerInput(int direction, float speed)
    {
        this.direction = Math.Sign(direction);
        MoveSlot = (int)speed;
        nextMoveTime = Time.time + MaxTransitionTime / MoveSlot;
    }

    /// <summary>
    /// The reel's owner plays the spin sound through onScrolling, so the carousel's click is off.
    /// </summary>
    private void Awake()
    {
        DisableAutoScrollingSound = true;
    }

    private void Update()
    {
        if (MoveSlot > 0 && Time.time >= nextMoveTime)
        {
            MoveSlot--;
            MoveUiSlotToMain(GetMainSlot + direction, MoveSlot == 0);
            nextMoveTime = Time.time + MaxTransitionTime / MoveSlot;
        }
    }
}
