using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A computed projectile path, followed over time with <see cref="Advance"/>.
/// </summary>
public abstract class Trajectory
{
    /// <summary>
    ///     Values the path was computed with.
    /// </summary>
    public readonly TrajectoryVO VO;
    /// <summary>
    ///     Obstacle hit that ends the path early, or null.
    /// </summary>
    public readonly TrajectoryHitVO ColliderHit;
    /// <summary>
    ///     Trigger obstacles the path passes through, by hit time.
    /// </summary>
    public readonly List<TrajectoryHitVO> TriggerHits;
    private int nextTrigger;

    /// <summary>
    /// Raised by <see cref="Advance"/> as the path reaches each trigger hit and the collider hit.
    /// </summary>
    public event TrajectoryCollisionEventHandler OnCollision;

    /// <summary>
    /// Time travelled so far.
    /// </summary>
    public float Time { get; private set; }

    /// <summary>
    /// Flight time until the end point or the collider hit.
    /// </summary>
    public float Duration { get { return VO.TimeOfFlight; } }

    /// <summary>
    /// Whether the whole path has been travelled.
    /// </summary>
    public bool IsFinished { get { return Time >= Duration; } }

    /// <summary>
    /// Where the path ends: the landing point or the collider contact.
    /// </summary>
    public Vector3 EndPoint { get { return GetPosition(Duration); } }

    protected Trajectory(TrajectoryVO vo, TrajectoryHitVO colliderHit, List<TrajectoryHitVO> triggerHits)
    {
        VO = vo;
        ColliderHit = colliderHit;
        TriggerHits = triggerHits ?? new List<TrajectoryHitVO>();
    }

    /// <summary>
    /// Projectile centre at the given time from the start.
    /// </summary>
    public abstract Vector3 GetPosition(float time);

    /// <summary>
    /// Moves on by deltaTime (not past the end), raises the hits reached, and returns the new position.
    /// </summary>
    public Vector3 Advance(float deltaTime)
    {
        bool wasFinished = IsFinished;
        Time = Mathf.Min(Time + deltaTime, Duration);
        while (nextTrigger < TriggerHits.Count && TriggerHits[nextTrigger].HitTime <= Time)
        {
            Raise(TriggerHits[nextTrigger++]);
        }
        if (ColliderHit != null && !wasFinished && IsFinished)
        {
            Raise(ColliderHit);
        }
        return GetPosition(Time);
    }

    private void Raise(TrajectoryHitVO hit)
    {
        if (OnCollision != null)
        {
            OnCollision(new TrajectoryCollisionEventArgs(this, hit));
        }
    }
}
