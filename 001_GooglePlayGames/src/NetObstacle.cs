using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part of the net stand that stops or reports the ball: the net band, a pole, or the open space under the net
/// (a trigger: the ball passes but the rules hear of it). Its shape is the box around its bound points.
/// </summary>
public class NetObstacle : TrajectoryObstacle
{
    [SerializeField] private BallColliderType colliderType = BallColliderType.Net;

    /// <summary>
    /// Which part of the net stand this is.
    /// </summary>
    public BallColliderType ColliderType { get { return colliderType; } }

    /// <summary>
    /// World box around the bound points.
    /// </summary>
    public Bounds WorldBounds
    {
        get
        {
            Vector3 min = transform.TransformPoint(boundPoints[0]), max = min;
            foreach (Vector3 point in boundPoints)
            {
                Vector3 p = transform.TransformPoint(point);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    /// <inheritdoc/>
    public override bool WillCollideParabolic(ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo)
    {
        return WillCollide(true, pVO, velocityComponent, startPoint, timeOfFlight, out vo);
    }

    /// <inheritdoc/>
    public override bool WillCollideLinear(ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO vo)
    {
        return WillCollide(false, pVO, velocityComponent, startPoint, timeOfFlight, out vo);
    }

    private bool WillCollide(bool parabolic, ProjectileVO pVO, Vector3 velocity, Vector3 startPoint, float timeOfFlight, out TrajectoryHitVO vo)
    {
        vo = null;
        if (!TrajectoryPhysics.Sweep(WorldBounds, pVO, velocity, startPoint, timeOfFlight, parabolic, out float time, out Vector3 normal))
        {
            return false;
        }
        Vector3 centre = parabolic ? TrajectoryPhysics.GetParabolicPosition(pVO, velocity, startPoint, time, pVO.Drag > 0f) : startPoint + velocity * time;
        vo = new TrajectoryHitVO(normal, centre - normal * pVO.Radius, this, time);
        return true;
    }
}
