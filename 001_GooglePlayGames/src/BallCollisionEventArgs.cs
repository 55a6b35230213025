using System;
using UnityEngine;

/// <summary>
/// What the ball met, raised by <see cref="BallController.OnCollision"/>: the ground (inside or outside the court),
/// a part of the net stand, or the player it was sent to.
/// </summary>
public class BallCollisionEventArgs : EventArgs
{
    /// <summary>
    ///     The event; null for a player.
    /// </summary>
    public readonly BallCollisionEvent? CollisionEvent;
    /// <summary>
    ///     What the ball met; null for a player.
    /// </summary>
    public readonly BallColliderType? ColliderType;
    /// <summary>
    ///     Whether the ground or the player's touch is inside the court; NONE for the net stand.
    /// </summary>
    public readonly CourtEvent CourtEvent;
    /// <summary>
    ///     Ball centre at the collision.
    /// </summary>
    public readonly Vector3 Position;
    /// <summary>
    ///     The player the ball reached, or null.
    /// </summary>
    public readonly GameObject Player;

    /// <summary>
    /// Constructs the event data. For detailed info, see <see cref="BallCollisionEventArgs"/>.
    /// </summary>
    public BallCollisionEventArgs(BallCollisionEvent? collisionEvent, BallColliderType? colliderType, CourtEvent courtEvent, Vector3 position, GameObject player = null)
    {
        CollisionEvent = collisionEvent;
        ColliderType = colliderType;
        CourtEvent = courtEvent;
        Position = position;
        Player = player;
    }
}
