/*
 * Tests fly a BallController along trajectories from TrajectoryFactory over the Malaysia stadium
 * prefab. Each OnCollision event is recorded in hits. The tests check which event a flight
 * reports, where the ball comes to rest, and that Trajectory is null once the flight ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Ball flight: TrajectoryFactory's paths flown by BallController over the court with the net stand in place.
/// </summary>
public class BallFlightTests
{
    /// <summary>
    /// Each test gets its own list. Assert.Single on it checks that a flight reported exactly one
    /// event.
    /// </summary>
    private readonly List<BallCollisionEventArgs> hits = new List<BallCollisionEventArgs>();

    private BallController MakeBall()
    {
        Engine.Reset();
        // The stadium is created right after the reset and before any trajectory is built. Its net
        // stand is therefore in place when the factory computes a path's ColliderHit.
        Object.Instantiate(Resources.Load<GameObject>("Prefabs/Stadiums/env_stadium_Malaysia"));
        BallController ball = new GameObject("Ball").AddComponent<BallController>();
        ball.OnCollision += (sender, e) => hits.Add(e);
        return ball;
    }

    private static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        // Fails when the points are 0.01 or more apart by default. The message prints the actual
        // point to three decimals.
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, was ({actual.x:F3}, {actual.y:F3}, {actual.z:F3})");
    }

    [Fact]
    public void ABallSentOverTheNet_LandsWhereItWasAimed_InsideTheCourt()
    {
        BallController ball = MakeBall();
        Vector3 aim = new Vector3(1.5f, 0f, 5f);

        ball.Launch(TrajectoryFactory.CreateParabolicExplicitTargetVariableRelativeHeight(ball.Projectile, new Vector3(0f, 0.5f, -5f), aim, 3f));
        // After the first second the flight is still running and the ball is above 1.52. After the
        // second second the landing has been reported.
        Engine.Run(1f);
        Assert.NotNull(ball.Trajectory);
        Assert.True(ball.Ball.transform.position.y > 1.52f);
        Engine.Run(1f);

        // The target is raised to the ground plus the radius, so the ball's centre never ends below the ground.
        BallCollisionEventArgs landing = Assert.Single(hits);
        Assert.Equal(BallCollisionEvent.OnHitInnerCourt, landing.CollisionEvent);
        Assert.Equal(CourtEvent.INNER_COURT, landing.CourtEvent);
        AssertNear(new Vector3(1.5f, 0.068f, 5f), landing.Position);
        // The ball rests where the landing was reported, its trajectory is cleared, and no
        // exception was logged during the flight.
        AssertNear(landing.Position, ball.Ball.transform.position);
        Assert.Null(ball.Trajectory);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABallSentIntoTheNet_StopsThere_AndReportsTheNetOnce()
    {
        BallController ball = MakeBall();
        // A spike from below the net's top, flown as the match flies it: its apex a little above the contact.
        Trajectory spike = TrajectoryFactory.CreateParabolicExplicitTargetVariableAbsoluteHeight(ball.Projectile, new Vector3(0f, 1.3f, -1f), new Vector3(0f, 0.068f, 3f), 1.5f);

        // The factory has already found the net when building the path, before Launch is called.
        Assert.NotNull(spike.ColliderHit);
        Assert.Equal(BallColliderType.Net, spike.ColliderHit.GetComponent<NetObstacle>().ColliderType);
        ball.Launch(spike);
        Engine.Run(1f);

        BallCollisionEventArgs hit = Assert.Single(hits);
        Assert.Equal(BallCollisionEvent.OnHitNet, hit.CollisionEvent);
        Assert.Equal(BallColliderType.Net, hit.ColliderType);
        Assert.Equal(CourtEvent.NONE, hit.CourtEvent);
        // The ball's surface touches the net's near face (z = -0.01).
        AssertNear(new Vector3(0f, 1.493f, -0.078f), ball.Ball.transform.position);
        Assert.Null(ball.Trajectory);
    }

    [Fact]
    public void APole_StopsTheBall_AndAnInactiveNetStand_StopsNothing()
    {
        BallController ball = MakeBall();
        Vector3 start = new Vector3(3.35f, 1f, -3f), aim = new Vector3(3.35f, 0f, 3f);

        // The shot runs along x = 3.35 from one side of the net to the other and is reported as
        // OnHitPole.
        ball.Launch(TrajectoryFactory.CreateParabolicExplicitTargetVariableTime(ball.Projectile, start, aim, 0.8f));
        Engine.Run(1f);
        Assert.Equal(BallCollisionEvent.OnHitPole, Assert.Single(hits).CollisionEvent);

        // A disabled obstacle leaves the registry, so the same shot now flies by.
        Object.FindObjectsOfType<NetObstacle>()[0].transform.parent.gameObject.SetActive(false);
        hits.Clear();
        Trajectory shot = TrajectoryFactory.CreateParabolicExplicitTargetVariableTime(ball.Projectile, start, aim, 0.8f);
        // The path built after disabling has no ColliderHit, so the same shot is reported as
        // OnHitOuterCourt instead.
        Assert.Null(shot.ColliderHit);
        ball.Launch(shot);
        Engine.Run(1f);
        Assert.Equal(BallCollisionEvent.OnHitOuterCourt, Assert.Single(hits).CollisionEvent);
    }

    [Fact]
    public void ABallSentToAPlayer_IsHeldAtTheContactPoint_AndReportsThePlayer()
    {
        BallController ball = MakeBall();
        GameObject player = new GameObject("Striker");

        // Passing the player to Launch makes the flight end at the target (-1, 1.1, -1). It
        // reports that player with a null CollisionEvent and INNER_COURT.
        ball.Launch(TrajectoryFactory.CreateParabolicExplicitTargetVariableTime(ball.Projectile, new Vector3(0f, 0.4f, -6f), new Vector3(-1f, 1.1f, -1f), 1f), player);
        Engine.Run(1.5f);

        BallCollisionEventArgs touch = Assert.Single(hits);
        Assert.Same(player, touch.Player);
        Assert.Null(touch.CollisionEvent);
        Assert.Equal(CourtEvent.INNER_COURT, touch.CourtEvent);
        AssertNear(new Vector3(-1f, 1.1f, -1f), ball.Ball.transform.position);
    }
}
