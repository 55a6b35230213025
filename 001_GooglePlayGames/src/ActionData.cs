using UnityEngine;

/// <summary>
/// One action a character could play on the coming ball, as the runtime works it out and TeamOpponentAI
/// chooses among them.
/// </summary>
public class ActionData
{
    /// <summary>The move played.</summary>
    public ActionType actionType;

    /// <summary>The ball's path after the touch.</summary>
    public CurveType curveType;

    /// <summary>True for an attack over the net, false for a pass to a teammate.</summary>
    public bool isStrongAttack;

    /// <summary>True when the character can get to the ball in time.</summary>
    public bool isReachable;

    /// <summary>Where the ball meets the character.</summary>
    public Vector3 impactPoint;

    /// <summary>Seconds until the ball reaches the impact point.</summary>
    public float impactTime;

    /// <summary>Seconds the character needs to get into place.</summary>
    public float travelTime;
}
