using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ball flight under gravity, with quadratic air resistance when the <see cref="TrajectoryVO"/> says so.
/// </summary>
public class ParabolicTrajectory : Trajectory
{
    /// <summary>
    /// Constructs the path from the factory's values and its collision check.
    /// </summary>
    public ParabolicTrajectory(TrajectoryVO vo, TrajectoryHitVO colliderHit, List<TrajectoryHitVO> triggerHits)
        : base(vo, colliderHit, triggerHits)
    {
    }

    /// <inheritdoc/>
    public override Vector3 GetPosition(float time)
    {
        return TrajectoryPhysics.GetParabolicPosition(VO.Projectile, VO.Velocity, VO.StartPoint, time, VO.HasAirResistance);
    }
}
