using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

using Debug = UnityEngine.Debug;

/// <summary>
/// Base class for a collider obstacle that is a part of a <see cref="Trajectory"/>'s lifecycle.
/// </summary>
public abstract class TrajectoryObstacle : MonoBehaviour
{
    /// <summary>
    /// This is the obstacle's own flag. Trigger hits are recorded by the trajectory without
    /// stopping it, as the factory only shortens on the returned collider hit.
    /// </summary>
    [SerializeField] protected bool isTrigger = false;
    // Points which will represent the obstacle's bounds in local space.
    [SerializeField] protected List<Vector3> boundPoints = new();

    /// <summary>
    /// Returns the points bounding the obstacle in local space.
    /// </summary>
    public List<Vector3> BoundsPoints { get { return boundPoints; } }
    /// <summary>
    /// Returns whether the collider is meant for a trigger, not that is is active as a trigger.
    /// </summary>
    public bool IsTrigger { get { return isTrigger; } }
    protected string name = "TrajectoryObstacle";

    /// <summary>
    /// Do collision checking for a parabolic trajectory with respect to this obstacle. 
    /// </summary>
    /// <param name="pVO">Projectile info.</param>
    /// <param name="velocityComponent">Velocity components that determine direction and vertical velocity contribution.</param>
    /// <param name="startPoint">World space starting position.</param>
    /// <param name="endPoint">Restricted world trajectory end position (at ground level).</param>
    /// <param name="timeOfFlight">Time the projectile has travelled until hit.</param>
    /// <param name="vo">Hit parameters.</param>
    /// <returns></returns>
    public abstract bool WillCollideParabolic(
        ProjectileVO pVO,
        Vector3 velocityComponent,
        Vector3 startPoint, Vector3 endPoint,
        float timeOfFlight, out TrajectoryHitVO vo);

    /// <summary>
    /// Do collision checking for a linear trajectory with respect to this obstacle. 
    /// </summary>
    /// <param name="pVO">Projectile info.</param>
    /// <param name="velocityComponent">Velocity components that determine direction and vertical velocity contribution.</param>
    /// <param name="startPoint">World space starting position.</param>
    /// <param name="endPoint">Restricted world trajectory end position (at ground level).</param>
    /// <param name="timeOfFlight">Time the projectile has travelled until hit.</param>
    /// <param name="vo">Hit parameters.</param>
    /// <returns></returns>
    public abstract bool WillCollideLinear(
        ProjectileVO pVO,
        Vector3 velocityComponent,
        Vector3 startPoint, Vector3 endPoint,
        float timeOfFlight, out TrajectoryHitVO vo);

    /// <summary>
    /// Register on GameObject enable.
    /// </summary>
    protected virtual void OnEnable()
    {
        TrajectoryPhysics.RegisterForCollision(this);
    }

    /// <summary>
    /// Deregister on GameObject disable.
    /// </summary>
    protected virtual void OnDisable()
    {
        // This must mirror OnEnable so the registry holds no destroyed or inactive obstacles;
        // overrides must call base.
        TrajectoryPhysics.DeregisterForCollision(this);
    }
}
