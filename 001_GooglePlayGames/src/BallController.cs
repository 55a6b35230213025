using System;
using UnityEngine;

/// <summary>
/// Owns the ball: flies it along the <see cref="Trajectory"/> it is launched on, frame by frame, and reports through
/// <see cref="OnCollision"/> when it meets the net stand, lands, or reaches the player it was sent to.
/// </summary>
public class BallController : MonoBehaviour
{
    [SerializeField] private GameObject ball;
    // A takraw ball: 42-44 cm round, 170-180 g; drag k = 0.5 * air density * Cd * area, terminal speed ~19.5 m/s.
    [SerializeField] private float radius = 0.068f;
    [SerializeField] private float mass = 0.17f;
    [SerializeField] private float drag = 0.0044f;
    [SerializeField] private float friction = 0.5f;
    // The whole inner court, centred under the net: 6.1 m wide (x) by 13.4 m long (z); the lines are in.
    [SerializeField] private Vector3 courtCentre = Vector3.zero;
    [SerializeField] private Vector2 courtSize = new Vector2(6.1f, 13.4f);

    private Trajectory trajectory;
    private GameObject receiver;

    /// <summary>
    /// Raised when the ball meets something; the ball stops there unless it passed a trigger (under the net).
    /// </summary>
    public event EventHandler<BallCollisionEventArgs> OnCollision;

    /// <summary>
    /// The ball object; this object when none is set.
    /// </summary>
    public GameObject Ball { get { return ball; } }

    /// <summary>
    /// The ball's properties, for <see cref="TrajectoryFactory"/>.
    /// </summary>
    public ProjectileVO Projectile { get; private set; }

    /// <summary>
    /// The path being flown, or null when the ball rests.
    /// </summary>
    public Trajectory Trajectory { get { return trajectory; } }

    private void Awake()
    {
        if (ball == null)
        {
            ball = gameObject;
        }
        Projectile = new ProjectileVO(radius, mass, drag, friction);
    }

    /// <summary>
    /// Flies the ball along the trajectory from where it now is on it. When the path ends in the air, the ball has
    /// reached receiver (the player it was sent to); without one, it has landed.
    /// </summary>
    public void Launch(Trajectory trajectory, GameObject receiver = null)
    {
        Stop();
        this.trajectory = trajectory;
        this.receiver = receiver;
        trajectory.OnCollision += OnTrajectoryCollision;
        ball.transform.position = trajectory.Advance(0f);
    }

    /// <summary>
    /// Stops the ball where it is.
    /// </summary>
    public void Stop()
    {
        if (trajectory != null)
        {
            trajectory.OnCollision -= OnTrajectoryCollision;
        }
        trajectory = null;
    }

    /// <summary>
    /// Whether a point on the ground is inside the court.
    /// </summary>
    public bool IsInsideCourt(Vector3 position)
    {
        return Mathf.Abs(position.x - courtCentre.x) <= courtSize.x * 0.5f && Mathf.Abs(position.z - courtCentre.z) <= courtSize.y * 0.5f;
    }

    private void Update()
    {
        Trajectory flying = trajectory;
        if (flying == null)
        {
            return;
        }
        ball.transform.position = flying.Advance(Time.deltaTime);
        if (flying != trajectory || !flying.IsFinished)
        {
            return;
        }
        Stop();
        if (flying.ColliderHit != null)
        {
            return;
        }
        Vector3 end = flying.EndPoint;
        CourtEvent court = IsInsideCourt(end) ? CourtEvent.INNER_COURT : CourtEvent.OUTER_COURT;
        if (receiver != null)
        {
            Raise(new BallCollisionEventArgs(null, null, court, end, receiver));
        }
        else
        {
            Raise(new BallCollisionEventArgs(court == CourtEvent.INNER_COURT ? BallCollisionEvent.OnHitInnerCourt : BallCollisionEvent.OnHitOuterCourt, BallColliderType.Ground, court, end));
        }
    }

    private void OnTrajectoryCollision(TrajectoryCollisionEventArgs e)
    {
        BallColliderType type = e.Hit.GetComponent<NetObstacle>().ColliderType;
        BallCollisionEvent hit = type == BallColliderType.Pole ? BallCollisionEvent.OnHitPole
                               : type == BallColliderType.UnderNet ? BallCollisionEvent.OnHitUnderNet : BallCollisionEvent.OnHitNet;
        Raise(new BallCollisionEventArgs(hit, type, CourtEvent.NONE, e.Trajectory.GetPosition(e.Hit.HitTime)));
    }

    private void Raise(BallCollisionEventArgs e)
    {
        if (OnCollision != null)
        {
            OnCollision(this, e);
        }
    }
}
