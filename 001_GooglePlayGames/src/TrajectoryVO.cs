using UnityEngine;

/// <summary>
/// The values a <see cref="Trajectory"/> was computed with by <see cref="TrajectoryFactory"/>.
/// </summary>
public class TrajectoryVO
{
    /// <summary>
    ///     Projectile that flies the path.
    /// </summary>
    public readonly ProjectileVO Projectile;
    /// <summary>
    ///     Start position.
    /// </summary>
    public readonly Vector3 StartPoint;
    /// <summary>
    ///     End position the path was aimed at, before any obstacle shortened it.
    /// </summary>
    public readonly Vector3 EndPoint;
    /// <summary>
    ///     Launch velocity.
    /// </summary>
    public readonly Vector3 Velocity;
    /// <summary>
    ///     Flight time; the hit time when an obstacle stops the projectile.
    /// </summary>
    public readonly float TimeOfFlight;
    /// <summary>
    ///     Horizontal distance from start to end.
    /// </summary>
    public readonly float HorizontalDistance;
    /// <summary>
    ///     Highest height of the path.
    /// </summary>
    public readonly float ApexHeight;
    /// <summary>
    ///     Time at which the descent starts (the apex, or 0 for a downward launch).
    /// </summary>
    public readonly float ApexTime;
    /// <summary>
    ///     Vertical velocity at <see cref="ApexTime"/>: 0 at a true apex.
    /// </summary>
    public readonly float ApexVelocityY;
    /// <summary>
    ///     Ground height the path was computed against.
    /// </summary>
    public readonly float GroundY;
    /// <summary>
    ///     Whether air resistance bends the path.
    /// </summary>
    public readonly bool HasAirResistance;

    /// <summary>
    /// Constructs the value object. For detailed info, see <see cref="TrajectoryVO"/>.
    /// </summary>
    public TrajectoryVO(ProjectileVO projectile, Vector3 startPoint, Vector3 endPoint, Vector3 velocity, float timeOfFlight, float horizontalDistance, float apexHeight, float apexTime, float apexVelocityY, float groundY, bool hasAirResistance)
    {
        Projectile = projectile;
        StartPoint = startPoint;
        EndPoint = endPoint;
        Velocity = velocity;
        TimeOfFlight = timeOfFlight;
        HorizontalDistance = horizontalDistance;
        ApexHeight = apexHeight;
        ApexTime = apexTime;
        ApexVelocityY = apexVelocityY;
        GroundY = groundY;
        HasAirResistance = hasAirResistance;
    }
}
