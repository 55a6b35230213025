using UnityEngine;

/// <summary>
/// An intent sent to the game runtime by the player's input or by the AI: where the ball goes (BALL),
/// where the controlled character steers (MOVE), or the action to play (STRONG, WEAK).
/// </summary>
public class GameCommand
{
    /// <summary>What is asked.</summary>
    public GameCommandEvent GameCommandEvent { get; private set; }

    /// <summary>Who asks: the human player or the AI.</summary>
    public PlayerType PlayerType { get; private set; }

    /// <summary>The team side that asks.</summary>
    public PlayerSlot PlayerSlot { get; private set; }

    /// <summary>BALL: the ball's target on the court. MOVE: the steering direction on the ground (x, 0, z).</summary>
    public Vector3 Position { get; private set; }

    /// <summary>The action the AI picked (STRONG, WEAK); null for the player's buttons.</summary>
    public ActionData Action { get; private set; }

    /// <summary>False when the AI decided to fail this touch.</summary>
    public bool IsSuccess { get; private set; }

    public GameCommand(GameCommandEvent gameCommandEvent, PlayerType playerType, PlayerSlot playerSlot, Vector3 position, bool isSuccess)
    {
        GameCommandEvent = gameCommandEvent;
        PlayerType = playerType;
        PlayerSlot = playerSlot;
        Position = position;
        IsSuccess = isSuccess;
    }

    public GameCommand(GameCommandEvent gameCommandEvent, PlayerType playerType, PlayerSlot playerSlot, ActionData action, bool isSuccess)
        : this(gameCommandEvent, playerType, playerSlot, Vector3.zero, isSuccess)
    {
        Action = action;
    }
}
