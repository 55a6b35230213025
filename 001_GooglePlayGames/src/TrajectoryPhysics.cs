using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ground height, the obstacles a <see cref="Trajectory"/> can meet, and the projectile motion both are checked with.
/// </summary>
public static class TrajectoryPhysics
{
    // Length of the straight pieces a curved path is checked in; a ball moves at most ~0.3 m in it.
    private const float SweepStep = 0.01f;
    private static readonly List<TrajectoryObstacle> obstacles = new List<TrajectoryObstacle>();

    /// <summary>
    /// Height of the ground every path ends on.
    /// </summary>
    public static float GroundY { get; set; }

    /// <summary>
    /// Adds an enabled obstacle to the collision checks.
    /// </summary>
    public static void RegisterForCollision(TrajectoryObstacle obstacle)
    {
        if (!obstacles.Contains(obstacle))
        {
            obstacles.Add(obstacle);
        }
    }

    /// <summary>
    /// Removes a disabled obstacle from the collision checks.
    /// </summary>
    public static void DeregisterForCollision(TrajectoryObstacle obstacle)
    {
        obstacles.Remove(obstacle);
    }

    /// <summary>
    /// Checks a parabolic path against every obstacle: true with the earliest collider hit; the trigger hits
    /// before it are added to triggerHits by time.
    /// </summary>
    public static bool DoCollisionCheckParabolic(ProjectileVO projectileVo, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos)
    {
        return DoCollisionCheck(true, projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight, out hitVo, triggerHitVos);
    }

    /// <summary>
    /// Checks a linear path against every obstacle, as <see cref="DoCollisionCheckParabolic"/>.
    /// </summary>
    public static bool DoCollisionCheckLinear(ProjectileVO projectileVo, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos)
    {
        return DoCollisionCheck(false, projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight, out hitVo, triggerHitVos);
    }

    private static bool DoCollisionCheck(bool parabolic, ProjectileVO projectileVo, Vector3 velocity, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos)
    {
        hitVo = null;
        var triggers = new List<TrajectoryHitVO>();
        foreach (TrajectoryObstacle obstacle in obstacles)
        {
            TrajectoryHitVO vo;
            if (parabolic ? obstacle.WillCollideParabolic(projectileVo, velocity, startPoint, endPoint, timeOfFlight, out vo)
                          : obstacle.WillCollideLinear(projectileVo, velocity, startPoint, endPoint, timeOfFlight, out vo))
            {
                if (obstacle.IsTrigger)
                {
                    triggers.Add(vo);
                }
                else if (hitVo == null || vo.HitTime < hitVo.HitTime)
                {
                    hitVo = vo;
                }
            }
        }
        // The projectile stops at the collider hit, so triggers beyond it are never reached.
        float stop = hitVo != null ? hitVo.HitTime : float.MaxValue;
        triggers.RemoveAll(t => t.HitTime > stop);
        triggers.Sort((a, b) => a.HitTime.CompareTo(b.HitTime));
        triggerHitVos.AddRange(triggers);
        return hitVo != null;
    }

    /// <summary>
    /// Position of a projectile launched from startPoint with the given velocity, after time. With air resistance
    /// each axis slows by quadratic drag on its own, as <see cref="TrajectoryFactory"/> assumes.
    /// </summary>
    public static Vector3 GetParabolicPosition(ProjectileVO projectileVo, Vector3 velocity, Vector3 startPoint, float time, bool hasAirResistance)
    {
        double g = Mathf.Abs(Physics.gravity.y);
        if (!hasAirResistance)
        {
            return startPoint + velocity * time + Vector3.up * (float)(-0.5 * g * time * time);
        }

        // A is the terminal velocity; A^2/g is the length scale of every drag formula.
        double A = Math.Sqrt(projectileVo.Mass * g / projectileVo.Drag), L = A * A / g, t = time;
        Vector3 flat = new Vector3(velocity.x, 0f, velocity.z);
        Vector3 position = startPoint + flat.normalized * (float)(L * Math.Log(1.0 + flat.magnitude * t / L));

        double vy = velocity.y, top = 0.0, fall;
        if (vy > 0.0)
        {
            double a0 = Math.Atan(vy / A), rise = A / g * a0;
            if (t <= rise)
            {
                return position + Vector3.up * (float)(L * Math.Log(Math.Cos(a0 - g * t / A) / Math.Cos(a0)));
            }
            top = 0.5 * L * Math.Log(1.0 + vy * vy / (A * A));
            t -= rise;
            vy = 0.0;
        }
        // Falling from speed -vy: below the terminal velocity it speeds up (tanh), above it slows down (coth).
        double r = -vy / A, x = t / A * g;
        if (r < 1.0)
        {
            double c = Math.Atanh(r);
            fall = Math.Log(Math.Cosh(x + c) / Math.Cosh(c));
        }
        else
        {
            double c = Math.Atanh(1.0 / r);
            fall = Math.Log(Math.Sinh(x + c) / Math.Sinh(c));
        }
        return position + Vector3.up * (float)(top - L * fall);
    }

    /// <summary>
    /// Earliest time the projectile's path enters the box grown by its radius, checked in short straight pieces
    /// (one piece for a linear path); the normal is that of the face entered.
    /// </summary>
    public static bool Sweep(Bounds box, ProjectileVO projectileVo, Vector3 velocity, Vector3 startPoint, float timeOfFlight, bool parabolic, out float hitTime, out Vector3 hitNormal)
    {
        box = new Bounds(box.center, box.size + Vector3.one * (2f * projectileVo.Radius));
        int steps = parabolic ? Math.Max(1, (int)Math.Ceiling(timeOfFlight / SweepStep)) : 1;
        Vector3 from = startPoint;
        for (int i = 1; i <= steps; i++)
        {
            float t0 = timeOfFlight * (i - 1) / steps, t1 = timeOfFlight * i / steps;
            Vector3 to = parabolic ? GetParabolicPosition(projectileVo, velocity, startPoint, t1, projectileVo.Drag > 0f) : startPoint + velocity * t1;
            if (Enters(box, from, to, out float fraction, out hitNormal))
            {
                hitTime = t0 + (t1 - t0) * fraction;
                return true;
            }
            from = to;
        }
        hitTime = 0f;
        hitNormal = Vector3.zero;
        return false;
    }

    // Slab test: the fraction of from->to where it enters the box, if it does on this piece.
    private static bool Enters(Bounds box, Vector3 from, Vector3 to, out float fraction, out Vector3 normal)
    {
        float enter = float.MinValue, exit = float.MaxValue;
        normal = Vector3.zero;
        Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
        foreach (Vector3 axis in axes)
        {
            float a = Vector3.Dot(from, axis), d = Vector3.Dot(to - from, axis);
            float lo = Vector3.Dot(box.min, axis), hi = Vector3.Dot(box.max, axis);
            if (d == 0f)
            {
                if (a < lo || a > hi)
                {
                    enter = float.MaxValue;
                }
                continue;
            }
            float near = ((d > 0f ? lo : hi) - a) / d, far = ((d > 0f ? hi : lo) - a) / d;
            if (near > enter)
            {
                enter = near;
                normal = d > 0f ? -axis : axis;
            }
            exit = Mathf.Min(exit, far);
        }
        fraction = enter;
        return enter >= 0f && enter <= 1f && enter <= exit;
    }
}
