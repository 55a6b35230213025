using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A straight shot at constant velocity (a spike).
/// </summary>
public class LinearTrajectory : Trajectory
{
    /// <summary>
    /// Constructs the path from the factory's values and its collision check.
    /// </summary>
    public LinearTrajectory(TrajectoryVO vo, TrajectoryHitVO colliderHit, List<TrajectoryHitVO> triggerHits)
        : base(vo, colliderHit, triggerHits)
    {
    }

    /// <inheritdoc/>
    public override Vector3 GetPosition(float time)
    {
        return VO.StartPoint + VO.Velocity * time;
    }
}
