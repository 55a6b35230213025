using UnityEngine;

/// <summary>
/// Data structure containing information used in collision checking.
/// </summary>
public class TrajectoryHitVO
{
    /// <summary>
    ///     Collision contact normal on the obstacle mesh’s surface. 
    /// </summary>
    public readonly Vector3 HitNormal;
    /// <summary>
    ///     Closest point of collision point between start / end points.
    /// </summary>
    public readonly Vector3 HitPoint;
    /// <summary>
    ///     Closest hit time to trajectory's start point. 
    /// </summary>
    public readonly float HitTime;
    /// <summary>
    ///     Obstacle instance which has recorded hit.
    /// </summary>
    public readonly TrajectoryObstacle HitObstacle;

    /// <summary>
    /// Constructs a hit instance with parameters. For detailed info, see <see cref="TrajectoryHitVO"/>.
    /// </summary>
    /// <param name="hitNormal">Collision contact normal on the obstacle mesh.</param>
    /// <param name="hitPoint">Closest point of collision point between start / end points.</param>
    /// <param name="hitTime">Closest hit time to trajectory's start point.</param>
    public TrajectoryHitVO(Vector3 hitNormal, Vector3 hitPoint, float hitTime = float.MaxValue)
    {
        HitNormal = hitNormal;
        HitPoint = hitPoint;
        HitTime = hitTime;
    }

    /// <param name="hitNormal">Collision contact normal on the obstacle mesh.</param>
    /// <param name="hitPoint">Closest point of collision point between start / end points.</param>
    /// <param name="hitTime">Closest hit time to trajectory's start point.</param>
    public TrajectoryHitVO(Vector3 hitNormal, Vector3 hitPoint, TrajectoryObstacle hitObstacle, float hitTime = float.MaxValue)
    {
        HitNormal = hitNormal;
        HitPoint = hitPoint;
        HitTime = hitTime;
        HitObstacle = hitObstacle;
    }

    /// <summary>
    /// Returns a component of the <see cref="TrajectoryObstacle"/> attached to collider, 
    /// if one exists, otherwise returns null.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetComponent<T>() where T : Component
        => HitObstacle != null ? HitObstacle.GetComponent<T>()
                                : null;

    /// <summary>
    /// Returns whether the collider is actually a trigger, in case an actual collider object is not found.
    /// </summary>
    public bool IsTrigger { get { return HitObstacle != null ? HitObstacle.IsTrigger
                                                            : false; } }

    /// <summary>
    /// Returns all set fields of collided instance. 
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // This prints the obstacle's runtime type, not its name, and "None" when it is missing.
        return $"[{nameof(TrajectoryHitVO)}] Normal: {HitNormal}, Contact: {HitPoint}, Time: {HitTime}, {nameof(HitObstacle)}: {(HitObstacle == null ? "None" : HitObstacle.GetType().ToString())}, isTrigger: {IsTrigger}";
    }
}
