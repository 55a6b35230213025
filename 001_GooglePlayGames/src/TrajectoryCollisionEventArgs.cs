using System;

/// <summary>
/// A <see cref="Trajectory"/> reaching one of its obstacle hits.
/// </summary>
public class TrajectoryCollisionEventArgs : EventArgs
{
    /// <summary>
    ///     The path being followed.
    /// </summary>
    public readonly Trajectory Trajectory;
    /// <summary>
    ///     The hit reached.
    /// </summary>
    public readonly TrajectoryHitVO Hit;

    /// <summary>
    /// Constructs the event data.
    /// </summary>
    public TrajectoryCollisionEventArgs(Trajectory trajectory, TrajectoryHitVO hit)
    {
        Trajectory = trajectory;
        Hit = hit;
    }
}
