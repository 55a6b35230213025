using UnityEngine;

/// <summary>
/// A ball rolling on the ground, slowing down evenly until it stops at the end point.
/// </summary>
public class FlatGroundRollTrajectory : Trajectory
{
    /// <summary>
    /// Constructs the roll; it has no obstacle hits.
    /// </summary>
    public FlatGroundRollTrajectory(TrajectoryVO vo)
        : base(vo, null, null)
    {
    }

    /// <inheritdoc/>
    public override Vector3 GetPosition(float time)
    {
        // Even deceleration to rest at TimeOfFlight covers 1 - (1 - t/T)^2 of the distance.
        float left = 1f - Mathf.Clamp01(time / VO.TimeOfFlight);
        return VO.StartPoint + (VO.EndPoint - VO.StartPoint) * (1f - left * left);
    }
}
