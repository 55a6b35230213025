/*
 * Builds projectile trajectories of four kinds from a ProjectileVO and start data: parabolic
 * toward a fixed target, parabolic from a launch velocity, straight-line, and rolling on flat
 * ground. Each public parabolic entry point uses a drag-free closed form when Drag is not above
 * zero. Otherwise it hands off to a private variant built on A = sqrt(Mass·g/Drag), the terminal
 * speed when drag force is Drag·v². Every variant reads TrajectoryPhysics.GroundY and
 * Physics.gravity, derives a launch velocity, flight time and apex, then packs them into a
 * TrajectoryVO for the matching Trajectory subclass. All but the roll first ask TrajectoryPhysics
 * for an obstacle hit and cut the flight time to that hit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates <see cref="Trajectory"/>, based on context parameters.
/// </summary>
public class TrajectoryFactory
{    
    private static readonly string name = "TrajectoryFactory";

    // Collision checking

    private static bool DoParabolicCollisionCheck(ProjectileVO projectileVo, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO colliderHitVo, List<TrajectoryHitVO> triggerHitVos)
    {
        // Forwards to TrajectoryPhysics. On a hit, the reported hit becomes the out value;
        // otherwise the out value is null, which the factory methods pass straight on to the
        // trajectory. The trigger list is handed through, and callers give the same list instance
        // to the trajectory constructor.
        if (TrajectoryPhysics.DoCollisionCheckParabolic(projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight, out var hitVo, triggerHitVos))
        {
            colliderHitVo = hitVo;
            return true;
        }

        colliderHitVo = null;
        return false;
    }

    /// <summary>
    /// Same contract as the parabolic wrapper, but routes to the straight-line check used by the
    /// two linear factories.
    /// </summary>
    private static bool DoLinearCollisionCheck(ProjectileVO projectileVo, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight, out TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos)
    {
        if (TrajectoryPhysics.DoCollisionCheckLinear(projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight, out var collisionVo, triggerHitVos))
        {
            hitVo = collisionVo;
            return true;
        }

        hitVo = null;
        return false;
    }    

    /// <summary>
    /// Create <see cref="ParabolicTrajectory"/> with explicit target and variable maximum height.
    /// <para>This trajectory is limited by air resistance.</para>
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Projectile properties.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="endPoint"><see cref="Vector3"/>End position.</param>
    /// <param name="maxHeight"><see cref="Vector3"/>Maximum height above start position.</param>
    /// <returns></returns>
    private static Trajectory CreateParabolicExplicitTargetVariableHeightWithAirResistance(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float maxHeight)
    {
        float gy = TrajectoryPhysics.GroundY;

        // The apex and the target height are clamped to at least the ground plane plus the radius.
        // Ay2 is the climb above the start and Zy the drop from apex to target. The formulas below
        // expect Ay2 ≥ 0 and Zy ≤ 0; otherwise square roots and logs get out-of-range arguments.
        float Ay = Mathf.Max(gy + projectileVo.Radius, maxHeight);
        Vector3 Z = new(endPoint.x, Mathf.Max(gy + projectileVo.Radius, endPoint.y), endPoint.z);
        float Ay2 = Ay - startPoint.y;
        float Zy = Z.y - Ay;
        float Zx = Z.x - startPoint.x;
        float Zz = Z.z - startPoint.z;
        float Zr = Mathf.Sqrt(Zx * Zx + Zz * Zz);
        float g = Mathf.Abs(Physics.gravity.y);
        // A is the speed at which mass·g balances Drag·A². This method is only reached when Drag >
        // 0, so the division is defined.
        float A = Mathf.Sqrt(projectileVo.Mass * g / projectileVo.Drag);
        float A2 = A * A;

        // Vertical launch speed needed to climb Ay2 against drag, from inverting h = A²/(2g)·ln(1
        // + v²/A²). For Ay2 = 0 it gives 0.
        float By = Mathf.Sqrt(A2 * (Mathf.Exp(2f * g * Ay2 / A2) - 1f));

        // Rise time to the apex under drag: (A/g)·atan(By/A).
        float Agy = A / g * Mathf.Atan(By / A);
        // The next lines solve x² − 2c·x + 1 = 0 with c = exp(g·fall/A²) and take the smaller
        // root, so ln(1/x) equals acosh(c). BagZ is then the time to fall from rest at the apex to
        // the target height, and Zt is the total flight time.
        float BagZy = Mathf.Exp(g * -Zy / A2);
        float T = 1f, u = -2f * BagZy, v = 1f;
        float d = u * u - 4f * T * v;
        float Bag = (-u - Mathf.Sqrt(d)) / (2f * T);
        float BagZ = A / g * Mathf.Log(1f / Bag);
        float Zt = Agy + BagZ;

        // Horizontal speed that covers Zr in Zt when drag slows horizontal motion on its own, from
        // x(t) = A²/g·ln(1 + g·v·t/A²). The horizontal and vertical motions are solved
        // independently.
        float BH = A2 / (g * Zt) * (Mathf.Exp(g * Zr / A2) - 1f);
        // Unit horizontal direction to the target. If start and target share x and z, Normalize
        // leaves a zero vector and there is no horizontal velocity.
        Vector3 BVxz = new(Zx, 0f, Zz);
        BVxz.Normalize();
        float BVx = BVxz.x * BH;
        float BVz = BVxz.z * BH;
        Vector3 BV = new(BVx, By, BVz);

        // Generic initial collision check
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();

        // When an obstacle is met before Zt, the flight time is shortened to the hit time; the
        // endpoint Z is kept.
        if (DoParabolicCollisionCheck(projectileVo, BV, startPoint, Z, Zt, out GCollisionVO, GTimedHitVos))
            Zt = GCollisionVO.HitTime;

        return new ParabolicTrajectory(
            new TrajectoryVO(projectileVo, startPoint, Z, BV, Zt, Zr, Ay, Agy, 0f, gy, true),
            GCollisionVO,
            GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="ParabolicTrajectory"/> with explicit target and variable absolute maximum height.
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Projectile properties.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="endPoint"><see cref="Vector3"/>End position.</param>
    /// <param name="maxHeight"><see cref="Vector3"/>Maximum height above start position.</param>
    /// <returns></returns>
    public static Trajectory CreateParabolicExplicitTargetVariableAbsoluteHeight(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float maxHeight)
    {
        // Drag above zero selects the drag formulas; zero or negative drag falls through to the
        // vacuum solution below.
        bool hasAirResistance = projectileVo.Drag > 0;
        if (hasAirResistance)
        {
            return CreateParabolicExplicitTargetVariableHeightWithAirResistance(projectileVo, startPoint, endPoint, maxHeight);
        }

        float gy = TrajectoryPhysics.GroundY;

        // Same clamping as the drag variant. Here Zy ≤ 0 is needed for the fall-time square root,
        // and Ay2 ≥ 0 for the launch speed.
        float Ay = Mathf.Max(gy + projectileVo.Radius, maxHeight);
        Vector3 Z = new(endPoint.x, Mathf.Max(gy + projectileVo.Radius, endPoint.y), endPoint.z);
        float Ay2 = Ay - startPoint.y;
        float Zy = Z.y - Ay;
        float Zx = Z.x - startPoint.x;
        float Zz = Z.z - startPoint.z;
        float Zr = Mathf.Sqrt(Zx * Zx + Zz * Zz);

        float g = Mathf.Abs(Physics.gravity.y);

        // Max air time
        float BV1y = Mathf.Sqrt(2f * g * Ay2);
        // Flight time is rise time plus fall time: v/g up to the apex and sqrt(2·drop/g) down to
        // the target. With g 9.81, start y 0, apex 5, target y 0 and Zr 10: BV1y ≈ 9.905, each
        // half ≈ 1.010 s, Zt ≈ 2.019 s and BH ≈ 4.95.
        float Zt = BV1y / g + Mathf.Sqrt(-2f * Zy / g);
        // Constant horizontal speed, since nothing slows it without drag.
        float BH = Zr / Zt;
        Vector3 BVxz = new(Zx, 0, Zz);
        BVxz.Normalize();
        float BVx = BVxz.x * BH;
        float BVz = BVxz.z * BH;
        Vector3 BV = new(BVx, BV1y, BVz);

        // Generic initial collision check
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();

        if (DoParabolicCollisionCheck(projectileVo, BV, startPoint, Z, Zt, out GCollisionVO, GTimedHitVos))
            Zt = GCollisionVO.HitTime;

        // The apex time passed on is BV1y / g, the rise time used above; the drag flag is false.
        return new ParabolicTrajectory(
            new TrajectoryVO(projectileVo, startPoint, Z, BV, Zt, Zr, Ay, BV1y / g, 0.0f, gy, false),
            GCollisionVO,
            GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="ParabolicTrajectory"/> with explicit target and variable relative height.
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Projectile properties.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="endPoint"><see cref="Vector3"/>End position.</param>
    /// <param name="deltaHeight"><see cref="float"/>Height above start position.</param>
    /// <returns></returns>
    public static Trajectory CreateParabolicExplicitTargetVariableRelativeHeight(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float deltaHeight)
    {
        bool hasAirResistance = projectileVo.Drag > 0;
        float gy = TrajectoryPhysics.GroundY;

        // Turns the relative height into an absolute apex. A negative deltaHeight counts as 0, so
        // the apex is not below the start, and the ground clamp still applies. Start y 2 with
        // deltaHeight −3 gives Ay = 2 when ground plus radius is below that, so the launch has no
        // climb.
        float Ay = Mathf.Max(gy + projectileVo.Radius, startPoint.y + Mathf.Max(0f, deltaHeight));
        if (hasAirResistance)
        {
            return CreateParabolicExplicitTargetVariableHeightWithAirResistance(projectileVo, startPoint, endPoint, Ay);
        }

        // Reached only when Drag is not above zero, so the absolute-height method takes its
        // drag-free path.
        return CreateParabolicExplicitTargetVariableAbsoluteHeight(projectileVo, startPoint, endPoint, Ay);
    }

    /// <summary>
    /// Create <see cref="ParabolicTrajectory"/> with explicit target and variable time of flight.
    /// <para>This trajectory is limited by air resistance as well as time.</para>
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Projectile properties.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="endPoint"><see cref="Vector3"/>End position.</param>
    /// <param name="timeOfFlight"><see cref="float"/>Maximum time interval before projectiles hits ground.</param>
    /// <returns></returns>
    private static Trajectory CreateParabolicExplicitTargetVariableTimeWithAirResistance(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float timeOfFlight)
    {
        float gy = TrajectoryPhysics.GroundY;
        Vector3 Z = new(endPoint.x, Mathf.Max(gy + projectileVo.Radius, endPoint.y), endPoint.z);

        float g = Mathf.Abs(Physics.gravity.y);
        float ZCompDirectionX = Z.x - startPoint.x;
        float ZCompDirectionZ = Z.z - startPoint.z;
        Vector3 ZCompDirectionXZ = new(ZCompDirectionX, 0f, ZCompDirectionZ);
        ZCompDirectionXZ.Normalize();
        // Zy is the target height relative to the start; its sign picks between the two main
        // branches below.
        float Zy = Z.y - startPoint.y;
        float Zr = Mathf.Sqrt(ZCompDirectionX * ZCompDirectionX + ZCompDirectionZ * ZCompDirectionZ);

        float A = Mathf.Sqrt(projectileVo.Mass * g / projectileVo.Drag);        
        float A2 = A * A;

        // t is the descent time after the apex and Ad the apex height over the start. By and Bt
        // are the vertical launch speed and rise time, and y is a vertical velocity handed to the
        // TrajectoryVO. A branch that finds no solution leaves these at 0, apart from t or Bt
        // taking timeOfFlight.
        float t = 0f, y = 0f;
        float Ad = 0f;
        float By = 0f, Bt = 0f;

        if (Zy < 0f)
        {
            // tmp is exp(g·drop/A²) and the log expression equals acosh(tmp). So Bag is the time
            // to fall the drop from rest, and a longer flight has spare time to go up first.
            float tmp = Mathf.Exp(-(g / A2) * Zy);
            float Bag = A / g * Mathf.Log(tmp + Mathf.Sqrt(tmp + 1f) * Mathf.Sqrt(tmp - 1f));
            if (timeOfFlight > Bag)
            {
                float dt = timeOfFlight - Bag;
                // Descent time from the apex is the larger of 67.5% of the flight time and Bag
                // plus 20% of the spare time; the climb then follows from it. timeOfFlight 3 and
                // Bag 1 give dt 2 and t = max(2.025, 1.4) = 2.025.
                t = Mathf.Max(timeOfFlight * 0.675f, Bag + 0.2f * dt);
                float tmp0 = g * t / A;
                float tmp1 = Mathf.Exp(tmp0);
                float tmp2 = Mathf.Exp(-tmp0);
                // tmp3 is cosh(g·t/A), and A²/g·ln(cosh) is the distance fallen from rest in t. So
                // Ah is the apex from which a t-second fall ends on the target.
                float tmp3 = (tmp1 + tmp2) * 0.5f;
                float Ah = Z.y + A2 / g * Mathf.Log(tmp3);
                Ad = Ah - startPoint.y;
                float tmp4 = Mathf.Exp(2f * g * Ad / A2);
                // Launch speed and rise time for climbing Ad, with the same drag formulas as the
                // height-based variant.
                By = Mathf.Sqrt(A2 * (tmp4 - 1f));
                Bt = A / g * Mathf.Atan(By / A);
                y = 0f;
            }
            else
            {
                // No time to fall from rest, so there is no climb and Bt stays 0. The vertical
                // launch speed comes from a quartic instead.
                Bt = 0.0f;
                t = timeOfFlight;
                // tmp1 is exp(2g·Zy/A²) and tmp5 is tanh(g·tof/A), written as (1 − e^−2x)/(1 +
                // e^−2x). tmp7, tmp8, tmp9, tmp10 and tmp11 are the coefficients a, b, c, d, e of
                // that quartic.
                float tmp1 = Mathf.Exp(2f * g * Zy / A2);
                float tmp3 = Mathf.Exp(-2f * g * timeOfFlight / A);
                float tmp50 = 1f - tmp3;
                float tmp4 = 1f + tmp3;
                float tmp5 = tmp50 / tmp4;
                float tmp6 = tmp5 * tmp5;
                float tmp21 = tmp1 * tmp6;
                float tmp7 = tmp21 / A2;
                float tmp8 = -2f * tmp1 * tmp5 / A;
                float tmp9 = tmp1 - tmp1 * tmp6 + tmp6 - 1f;
                float tmp10 = 2f * A * tmp1 * tmp5;
                float tmp11 = A2 * (1f - tmp1 - tmp6);
                float tmp12 = tmp7 * tmp7;
                float tmp13 = tmp8 * tmp8;
                float tmp14 = tmp9 * tmp9;
                float tmp15 = tmp10 * tmp10;
                float tmp16 = tmp11 * tmp11;

                // Det is the discriminant of a·x⁴ + b·x³ + c·x² + d·x + e, written out term by
                // term. tmp12 to tmp16 are the squares of a to e used in it.
                float Det = 256.0f * tmp12 * tmp7 * tmp16 * tmp11 - 192.0f * tmp12 * tmp8 * tmp10 * tmp16 - 128.0f * tmp12 * tmp14 * tmp16 + 144f * tmp12 * tmp9 * tmp15 * tmp11 - 27f * tmp12 * tmp15 * tmp15 + 144f * tmp7 * tmp13 * tmp9 * tmp16 - 6f * tmp7 * tmp13 * tmp15 * tmp11 - 80f * tmp7 * tmp8 * tmp14 * tmp10 * tmp11 + 18f * tmp7 * tmp8 * tmp9 * tmp15 * tmp10 + 16f * tmp7 * tmp14 * tmp14 * tmp11 - 4f * tmp7 * tmp14 * tmp9 * tmp15 - 27f * tmp13 * tmp13 * tmp16 + 18f * tmp13 * tmp8 * tmp9 * tmp10 * tmp11 - 4f * tmp13 * tmp8 * tmp15 * tmp10 - 4f * tmp13 * tmp14 * tmp9 * tmp11 + tmp13 * tmp14 * tmp15;

                // p and q of the depressed quartic: tmp19 = (8ac − 3b²)/(8a²) and tmp20 = (b³ −
                // 4abc + 8a²d)/(8a³).
                float tmp19 = (8f * tmp7 * tmp9 - 3f * tmp13) / (8f * tmp12);
                float tmp20 = (tmp13 * tmp8 - 4f * tmp7 * tmp8 * tmp9 + 8f * tmp12 * tmp10) / (8f * tmp12 * tmp7);
                // Only a positive discriminant is handled here, where the four roots are all real
                // or all non-real. Otherwise By and y stay 0.
                if (Det > 0.0f)
                {
                    // Δ0 and Δ1 of the quartic. In this case the cube root of the general formula
                    // becomes the cosine of a third of the angle φ.
                    float tmp30 = tmp14 - 3f * tmp8 * tmp10 + 12f * tmp7 * tmp11;
                    float tmp31 = 2f * tmp14 * tmp9 - 9f * tmp8 * tmp9 * tmp10 + 27f * tmp7 * tmp15 + 27f * tmp13 * tmp11 - 72f * tmp7 * tmp9 * tmp11;

                    var tmp32 = Mathf.Acos(tmp31 / (2f * Mathf.Sqrt(Mathf.Pow(tmp30, 3.0f))));
                    // tmp33 is S in the quartic formula. Each root is −b/(4a) ± S ± ½·sqrt(−4S² −
                    // 2p ± q/S).
                    float tmp33 = 0.5f * Mathf.Sqrt(-0.6666667f * tmp19 + 2f / (3f * tmp7) * Mathf.Sqrt(tmp30) * Mathf.Cos(tmp32 / 3.0f));

                    // BtImp starts at 0 and the loop keeps the smallest of 0 and the four roots,
                    // so the chosen vertical launch speed is zero or downward.
                    float BtImp = 0.0f;
                    float tmp36 = -tmp8 / (4f * tmp7);
                    for (var i = 0; i < 4; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                BtImp = Mathf.Min(BtImp, tmp36 - tmp33 + 0.5f * Mathf.Sqrt(-4f * tmp33 * tmp33 - 2f * tmp19 + tmp20 / tmp33));
                                break;
                            case 1:
                                BtImp = Mathf.Min(BtImp, tmp36 - tmp33 - 0.5f * Mathf.Sqrt(-4f * tmp33 * tmp33 - 2f * tmp19 + tmp20 / tmp33));
                                break;
                            case 2:
                                BtImp = Mathf.Min(BtImp, tmp36 + tmp33 + 0.5f * Mathf.Sqrt(-4f * tmp33 * tmp33 - 2f * tmp19 - tmp20 / tmp33));
                                break;
                            case 3:
                                BtImp = Mathf.Min(BtImp, tmp36 + tmp33 - 0.5f * Mathf.Sqrt(-4f * tmp33 * tmp33 - 2f * tmp19 - tmp20 / tmp33));
                                break;
                        }
                    }
                    // The same value is also stored as the vertical velocity passed to the
                    // TrajectoryVO.
                    By = BtImp;
                    y = By;
                }
            }
        }
        else
        {
            // Launch speed that would just reach the target height as its apex, and the time Bt it
            // takes to rise there.
            float tmp1 = Mathf.Exp(2f * (g / A2) * Zy);
            float By0 = Mathf.Sqrt(A2 * (tmp1 - 1f));

            Bt = A / g * Mathf.Atan(By0 / A);
            // More time than that climb means the projectile rises past the target height and
            // falls back onto it.
            if (timeOfFlight > Bt)
            {
                float dt = timeOfFlight - Bt;

                // Since Bt ≥ 0, dt never exceeds timeOfFlight, so this always picks half the
                // flight time as the descent.
                t = Mathf.Max(timeOfFlight * 0.5f, 0.5f * dt);
                // As in the downward branch, the apex is placed where a t-second fall from rest
                // ends on the target height. The launch speed and rise time are then rebuilt from
                // that apex.
                float tgy = g * t / A;
                float tmp12 = Mathf.Exp(tgy);
                float tmp22 = Mathf.Exp(-tgy);
                float tmp23 = (tmp12 + tmp22) * 0.5f;
                float Ah = Z.y + A2 / g * Mathf.Log(tmp23);
                float Ad2 = Ah - startPoint.y;
                float tmp24 = Mathf.Exp(2f * g * Ad2 / A2);
                By = Mathf.Sqrt(A2 * (tmp24 - 1f));
                Bt = A / g * Mathf.Atan(By / A);

                Ad = Ad2;
                y = 0f;
            }
            else
            {
                // Too little time to reach the target height as an apex, so the projectile is
                // still rising at timeOfFlight. Bt is the whole flight and the climb Ad is the
                // target height itself.
                Bt = timeOfFlight;
                Ad = Zy;
                // With T = tan(g·tof/A), tmp2 to tmp6 are the coefficients a to e of a quartic in
                // the launch speed, solved with the general radical formula.
                float tanBt = Mathf.Tan(timeOfFlight * g / A);
                float tmp2 = tanBt * tanBt;
                float tmp3 = 2f * A * tanBt;
                float tmp4 = A2 * (1f + tmp2 - tmp2 * tmp1 - tmp1);
                float tmp5 = 2f * A2 * A * tanBt;
                float tmp6 = A2 * A2 * (1f - tmp1 - tmp2 * tmp1);
                float tmp7 = tmp2 * tmp2;
                float tmp8 = tmp3 * tmp3;
                float tmp9 = tmp4 * tmp4;
                float tmp10 = tmp5 * tmp5;
                // tmp11 is Δ1 and the bracket inside Pow is Δ0, so I = Δ1 + sqrt(Δ1² − 4Δ0³).
                float tmp11 = 2f * tmp9 * tmp4 - 9f * tmp3 * tmp4 * tmp5 + 27f * tmp2 * tmp10 + 27f * tmp8 * tmp6 - 72f * tmp2 * tmp4 * tmp6; float I = tmp11 + Mathf.Sqrt(-4f * Mathf.Pow(tmp9 - 3f * tmp3 * tmp5 + 12f * tmp2 * tmp6, 3f) + tmp11 * tmp11);
                // Signed cube root of I/2. Mathf.Pow with a fractional exponent yields NaN for a
                // negative base, so the root is taken of the absolute value and the sign put back.
                float tmp14 = Mathf.Sign(I) * Mathf.Pow(Mathf.Abs(I * 0.5f), 0.33333334f);
                // tmp15 = (Δ0/Q + Q)/(3a) and tmp16 = 2S in the usual notation. C2 and tmp17 build
                // the inner radicand −4S² − 2p ± q/S.
                float tmp15 = (tmp9 - 3f * tmp3 * tmp5 + 12f * tmp2 * tmp6) / (3f * tmp2 * tmp14) + tmp14 / (3f * tmp2);
                float tmp16 = Mathf.Sqrt(tmp8 / (4f * tmp7) - 2f * tmp4 / (3f * tmp2) + tmp15);
                float C2 = tmp8 / (2f * tmp7) - 4f * tmp4 / (3f * tmp2) - tmp15;
                float tmp17 = (-(tmp8 * tmp3 / (tmp7 * tmp2)) + 4f * tmp3 * tmp4 / tmp7 - 8f * tmp5 / tmp2) / (4f * tmp16);
                // Each root with a non-negative radicand is computed. The loop keeps the last
                // positive one in index order, so By stays 0 when no root is positive.
                for (var i = 0; i < 4; i++)
                {
                    float tmp18 = i < 2 ? C2 - tmp17 : C2 + tmp17;
                    float ic = 0.0f;
                    if (tmp18 >= 0.0f)
                    {
                        tmp18 = 0.5f * Mathf.Sqrt(tmp18);
                        if (i == 0) { ic = -(tmp3 / (4f * tmp2)) - tmp16 * 0.5f + tmp18; }
                        else if (i == 1) { ic = -(tmp3 / (4f * tmp2)) - tmp16 * 0.5f - tmp18; }
                        else if (i == 2) { ic = -(tmp3 / (4f * tmp2)) + tmp16 * 0.5f + tmp18; }
                        else { ic = -(tmp3 / (4f * tmp2)) + tmp16 * 0.5f - tmp18; }
                    }                    
                    if (ic > 0.0f) { By = ic; }
                }

                // Vertical velocity at timeOfFlight for an upward throw under drag:
                // A·tan(atan(By/A) − g·t/A), expanded with the tangent subtraction formula.
                y = A * ((By - A * tanBt) / (A + By * tanBt));
            }
        }

        // Apex height in world space and total flight time as rise plus descent. In the lofted
        // branches Bc is Bt + t rather than timeOfFlight itself.
        float Ay = startPoint.y + Ad;
        float Bc = Bt + t;

        // Horizontal drag formula evaluated over the total time Bc. Abs keeps the speed pointing
        // toward the target.
        float BH = A2 * ((Mathf.Exp(g * Zr / A2) - 1f) / (g * Bc));
        float BVx = ZCompDirectionXZ.x * Mathf.Abs(BH);
        float BVz = ZCompDirectionXZ.z * Mathf.Abs(BH);
        Vector3 BV = new(BVx, By, BVz);

        // Generic initial collision check
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();

        if (DoParabolicCollisionCheck(projectileVo, BV, startPoint, Z, Bc, out GCollisionVO, GTimedHitVos))
            Bc = GCollisionVO.HitTime;

        return new ParabolicTrajectory(
            new TrajectoryVO(projectileVo, startPoint, Z, BV, Bc, Zr, Ay, Bt, y, gy, true),
            GCollisionVO, GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="ParabolicTrajectory"/> with explicit target and variable time of flight.
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Projectile properties.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="endPoint"><see cref="Vector3"/>End position.</param>
    /// <param name="timeOfFlight"><see cref="float"/>Maximum time interval before projectiles hits ground.</param>
    /// <returns></returns>
    public static Trajectory CreateParabolicExplicitTargetVariableTime(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float timeOfFlight)
    {
        float gy = TrajectoryPhysics.GroundY;
        Vector3 Z = new(endPoint.x, Mathf.Max(gy + projectileVo.Radius, endPoint.y), endPoint.z);

        // The drag variant rebuilds Z from endPoint itself, so this Z only serves the vacuum path.
        bool hasAirResistance = projectileVo.Drag > 0;
        if (hasAirResistance)
        {
            return CreateParabolicExplicitTargetVariableTimeWithAirResistance(projectileVo, startPoint, endPoint, timeOfFlight);
        }

        float g = Mathf.Abs(Physics.gravity.y);
        float ZCompDirectionX = Z.x - startPoint.x;
        float ZCompDirectionZ = Z.z - startPoint.z;
        Vector3 ZCompDirectionXZ = new(ZCompDirectionX, 0, ZCompDirectionZ);
        ZCompDirectionXZ.Normalize();
        float Zy = Z.y - startPoint.y;
        float Zr = Mathf.Sqrt(ZCompDirectionX * ZCompDirectionX + ZCompDirectionZ * ZCompDirectionZ);

        // Without drag the horizontal speed is constant: distance over time. timeOfFlight must be
        // non-zero.
        float BH = Zr / timeOfFlight;
        float Bx = ZCompDirectionXZ.x * BH;
        float Bz = ZCompDirectionXZ.z * BH;

        // Now, since there is no air resistance, calculate new By using tof(endPoint) = tof(startPoint) == timeOfFlight
        float By = (Zy + 0.5f * g * timeOfFlight * timeOfFlight) / timeOfFlight;

        // Already moving vertically along target so deltaY needs to recalculate She height based on velocity, and timeOfFlight
        float Ay = startPoint.y + By * By / (2 * g);
        // A downward launch has no climb, so the start is the highest point. For Zy 0 and
        // timeOfFlight 2 with g 9.81: By = 9.81, the apex is 4.905 above the start and reached
        // after 1 s.
        if (By < 0) { Ay = startPoint.y; }
        float Ad = Mathf.Sqrt(By * By - 2f * g * (Ay - startPoint.y));
        Vector3 BV = new(Bx, By, Bz);

        // Initial collision check
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();

        if (DoParabolicCollisionCheck(projectileVo, BV, startPoint, Z, timeOfFlight, out GCollisionVO, GTimedHitVos))
            timeOfFlight = GCollisionVO.HitTime;

        // Apex time is By / g, clamped at 0 for downward launches. The drag flag is false here
        // because drag returned earlier.
        return new ParabolicTrajectory(
            new TrajectoryVO(
                projectileVo, 
                startPoint, 
                Z, 
                BV, 
                timeOfFlight, 
                Zr, 
                Ay, 
                Mathf.Max(0f, By / g), 
                Ad, 
                gy,
                (projectileVo.Drag > 0)),
            GCollisionVO, 
            GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="ParabolicTrajectory"/> without explicit target and with a specific launch velocity.
    /// <para>This trajectory is influenced by air resistance.</para>
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Launch velocity.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="launchDirection"><see cref="Vector3"/>Launch direction.</param>
    /// <param name="launchVelocity"><see cref="float"/>Launch velocity.</param>
    /// <returns></returns>
    private static Trajectory CreateParabolicFreeTargetWithAirResistance(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity)
    {
        float gy = TrajectoryPhysics.GroundY;

        // Calculate velocity components in different context and their deltas
        Vector3 BZCompDirectionXZ = new(launchDirection.x, 0f, launchDirection.z);
        // Horizontal launch direction. The drag-limited range is computed once and split into x
        // and z along it.
        BZCompDirectionXZ.Normalize();

        // Both outer and inner trajectories are based on A and B formulas.
        // The outer trajectory includes the air resistance when the projectile is flung upwards from startPoint.
        // The inner trajectory includes the air resistance when projectile falls from Ay to z(ground).        
        Vector3 B = launchDirection.normalized * launchVelocity;
        // Horizontal launch speed, fed into the horizontal drag distance below.
        float Br = Mathf.Sqrt(B.x * B.x + B.z * B.z);
        float g = Mathf.Abs(Physics.gravity.y);

        float A = Mathf.Sqrt(projectileVo.Mass * g / projectileVo.Drag);
        float A2 = A * A;

        // AOuter is the rise time before the apex. AotAf is the fall time to ground plus radius,
        // from the apex, or from the start for a downward launch.
        float AOuter = 0f, AotAf = 0f;

        // Outer By definition
        float GH = Mathf.Max(startPoint.y, gy + projectileVo.Radius);
        // GH starts as the start height lifted to the ground clamp, and Gy is the drop from it to
        // ground plus radius, so Gy is 0 or negative.
        float Gy = gy - GH + projectileVo.Radius;

        // Upward or level launch: rise to the apex first, then fall from rest.
        if (B.y >= 0f)    // By[0]
        {
            // Signifies projectile is launched upwards from startPoint.            
            AOuter = A / g * Mathf.Atan(B.y / A);
            // Apex height from h = A²/(2g)·ln(1 + v²/A²), then the drop from it.
            GH = startPoint.y + A2 / (2f * g) * Mathf.Log((B.y * B.y + A2) / A2);
            Gy = gy - GH + projectileVo.Radius;
            // Fall time from rest over −Gy, via the same quadratic as the height-based variant.
            // The smaller root of x² − 2c·x + 1 = 0 turns ln(1/x) into acosh(c).
            float tmp = Mathf.Exp(g * -Gy / A2);
            // At 0 height, Aof applies reversely since the velocity is negative only at start towards 0. 
            float u = 1, v = -2 * tmp, w = 1;
            float d = v * v - 4 * u * w;
            float tmp2 = (-v - Mathf.Sqrt(d)) / (2 * u);
            AotAf = A / g * Mathf.Log(1 / tmp2);
        }
        else
        {
            // Signifies projectile was not launched upwards from startPoint.
            // Down Velocity At(y) Direct Instant Drag Formula
            Gy = gy - GH + projectileVo.Radius;
            // Downward launch: tmp, tmp2 and the quadratic u, v, w give two candidates x. Each
            // becomes a time through atanh(x) = ½·ln((1 + x)/(1 − x)).
            float tmp = Mathf.Exp(2f * g * Gy / A2);
            float By2 = B.y * B.y;
            float tmp2 = (A2 - tmp * (A2 - By2)) / A2;
            float u = 1f - tmp2 * By2 / A2;
            float v = -2f * (B.y / A) * (1f - tmp2);
            float w = By2 / A2 - tmp2;
            float d = v * v - 4f * u * w;
            float tmp3 = (-v + Mathf.Sqrt(d)) / (2f * u);
            float tmp4 = (-v - Mathf.Sqrt(d)) / (2f * u);
            float tmp5 = A / g * 0.5f * Mathf.Log((1f + tmp3) / (1f - tmp3));
            float tmp6 = A / g * 0.5f * Mathf.Log((1f + tmp4) / (1f - tmp4));
            // The larger of the two candidate times is kept as the fall time.
            AotAf = tmp5 > tmp6 ? tmp5 : tmp6;
        }

        // Total Air Time
        float Zt = AOuter + AotAf; // From [0] to z

        // Horizontal exact       
        float tmp7 = A2 / g * Mathf.Log((A2 + g * Br * Zt) / A2);
        // tmp7, computed just above, is the horizontal distance covered in Zt, A²/g·ln(1 +
        // g·Br·Zt/A²); here it is split along the launch direction.
        float tmp8 = tmp7 * BZCompDirectionXZ.x;
        float tmp9 = tmp7 * BZCompDirectionXZ.z;
        // BV here is the landing position, not a velocity: the horizontal offset from the start,
        // at ground plus radius.
        Vector3 BV = new(startPoint.x + tmp8, gy + projectileVo.Radius, startPoint.z + tmp9);

        // Generic initial collision check
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();

        // The check gets the launch velocity B and the landing position BV.
        if (DoParabolicCollisionCheck(projectileVo, B, startPoint, BV, Zt, out GCollisionVO, GTimedHitVos))
            Zt = GCollisionVO.HitTime;

        // tmp7 is stored as the horizontal range and GH as the apex. The vertical velocity slot
        // gets B.y only for a downward launch direction.
        return new ParabolicTrajectory(
            new TrajectoryVO(
                projectileVo, 
                startPoint, 
                BV, 
                B, 
                Zt, 
                tmp7, 
                GH, 
                AOuter, 
                launchDirection.y < 0f ? B.y : 0f, 
                gy,
                projectileVo.Drag > 0f),
            GCollisionVO,
            GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="ParabolicTrajectory"/> without explicit target and with a specific launch velocity.
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Launch velocity.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="launchDirection"><see cref="Vector3"/>Launch direction.</param>
    /// <param name="launchVelocity"><see cref="float"/>Launch velocity.</param>
    /// <returns></returns>
    public static Trajectory CreateParabolicFreeTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity)
    {
        bool hasAirResistance = projectileVo.Drag > 0;
        if (hasAirResistance)
        {
            return CreateParabolicFreeTargetWithAirResistance(projectileVo, startPoint, launchDirection, launchVelocity);
        }

        float gy = TrajectoryPhysics.GroundY;

        float g = Mathf.Abs(Physics.gravity.y);

        // Calculate velocity components in different context and their deltas
        Vector3 BVy = launchDirection.normalized * launchVelocity;

        // By definition
        float At = 0f;
        float Bt = 0f;

        // GH is the highest point and Ay2 the drop from it to ground plus radius. For a downward
        // launch the start, lifted to the clamp, is the highest point.
        float GH = Mathf.Max(startPoint.y, gy + projectileVo.Radius);
        float Ay2 = gy - GH + projectileVo.Radius;

        // Downward launch: tmpy3 is the vertical velocity at impact, −sqrt(vy² − 2g·Ay2), and Bt
        // the time to change from vy to it. With vy −5, a drop of 10 and g 9.81: impact ≈ −14.87
        // and Bt ≈ 1.006 s.
        if (BVy.y < 0f)
        {
            // Down Velocity At(y) Direct Instant Drag Formula
            float tmpy3 = - Mathf.Sqrt(BVy.y * BVy.y - 2f * g * Ay2);
            Bt = (BVy.y - tmpy3) / g;
        }
        else
        {
            // Tt = maxair 
            At = BVy.y / g;
            // Upward launch: At is the rise time, GH the apex, and Bt the fall time from rest over
            // the remaining drop.
            GH = startPoint.y + BVy.y * At - 0.5f * g * At * At;
            Ay2 = gy - GH + projectileVo.Radius;
            // Y-pos
            Bt = Mathf.Sqrt(-2 * Ay2 / g);
        }

        // Zt is the time to reach ground plus radius. The horizontal range and landing point are
        // horizontal velocity times Zt, since speed is constant without drag.
        float Zt = At + Bt; //  Flight duration

        // Horizontal component
        float Br = Mathf.Sqrt(BVy.x * BVy.x + BVy.z * BVy.z) * Zt;

        // Generic initial collision check
        Vector3 BV = new(startPoint.x + BVy.x * Zt, gy + projectileVo.Radius, startPoint.z + BVy.z * Zt);

        // BV, built just above, is the landing position at ground plus radius, not a velocity.
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();

        if (DoParabolicCollisionCheck(projectileVo, BVy, startPoint, BV, Zt, out GCollisionVO, GTimedHitVos))
            Zt = GCollisionVO.HitTime;

        // hasAirResistance is false on this path, so the trajectory is marked drag-free.
        return new ParabolicTrajectory(
            new TrajectoryVO(projectileVo, 
            startPoint, 
            BV, 
            BVy, 
            Zt, 
            Br, 
            GH, 
            At, 
            launchDirection.y < 0f ? BVy.y : 0f, 
            gy, 
            hasAirResistance),
            GCollisionVO, 
            GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="LinearTrajectory"/> with explicit target and variable time of flight.
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Projectile properties.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="endPoint"><see cref="Vector3"/>End position.</param>
    /// <param name="timeOfFlight"><see cref="float"/>Maximum time interval before projectiles hits ground.</param>
    /// <returns></returns>
    public static Trajectory CreateLinearExplicitTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float timeOfFlight)
    {
        float gy = TrajectoryPhysics.GroundY;
        Vector3 Z = new(endPoint.x, Mathf.Max(endPoint.y, gy + projectileVo.Radius), endPoint.z);

        // t starts as the requested flight time and is cut to the hit time on a hit.
        float t = timeOfFlight;
        float ZCompX = Z.x - startPoint.x;
        float ZCompZ = Z.z - startPoint.z;
        // Zr is the horizontal distance only. The velocity below spans the full 3D offset over
        // timeOfFlight, which must be non-zero.
        float Zr = Mathf.Sqrt(ZCompX * ZCompX + ZCompZ * ZCompZ);

        // Horizontal exact
        Vector3 BV = (Z - startPoint) / timeOfFlight;

        // Initial collision check
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();

        if (DoLinearCollisionCheck(projectileVo, BV, startPoint, Z, t, out GCollisionVO, GTimedHitVos))
            t = GCollisionVO.HitTime;        
        
        // The apex is the start height at time 0, and the vertical velocity slot holds the
        // constant BV.y.
        return new LinearTrajectory(new TrajectoryVO(projectileVo, startPoint, Z, BV, t, Zr, startPoint.y, 0f, BV.y, gy, (projectileVo.Drag > 0)), GCollisionVO, GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="LinearTrajectory"/> without explicit target and with a specific launch velocity.
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Projectile properties.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="launchDirection"><see cref="Vector3"/>Launch direction.</param>
    /// <param name="launchVelocity"><see cref="float"/>Launch velocity.</param>
    /// <returns></returns>
    public static Trajectory CreateLinearFreeTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity)
    {
        float gy = TrajectoryPhysics.GroundY;

        // Launch speed is held at 0.1 or more so the straight line always advances.
        float thrust = Mathf.Max(0.1f, launchVelocity);
        Vector3 normLaunchDir = launchDirection;

        if (launchVelocity < 0.1f) { Debug.Log("[TrajectoryFactory] Launch velocity is too low! Defaults to 0.1f"); }
        // A line that is not heading down never meets the ground, so the vertical direction
        // component is replaced by −0.1 before normalizing. (1, 0, 0) becomes about (0.995,
        // −0.0995, 0).
        if (launchDirection.y >= 0) 
        { 
            Debug.Log(
                "[TrajectoryFactory] Attempting to launch projectile above (or parallel to) to the startPoint!" +
                " Projectile will never reach ground for this linear trajectory. Defaults to -0.1f."); 
            normLaunchDir.y = -.1f;
        }

        Vector3 normCompVelocity = normLaunchDir.normalized;
        Vector3 nearCompVelocity = normCompVelocity * thrust;
        // yDelta is the vertical distance to ground plus radius, negative when starting above it.
        // d = yDelta / vertical speed is the time to get there, and it scales the horizontal
        // motion to place the landing point Z.
        float yDelta = gy - startPoint.y + projectileVo.Radius;
        float d = yDelta / nearCompVelocity.y;
        Vector3 Z = new(
            startPoint.x + nearCompVelocity.x * d,
            gy + projectileVo.Radius,
            startPoint.z + nearCompVelocity.z * d);
        // Horizontal distance from start to landing point.
        float ZCompX = Z.x - startPoint.x;
        float ZCompY = Z.z - startPoint.z;
        float Zr = Mathf.Sqrt(ZCompX * ZCompX + ZCompY * ZCompY);

        // Generic initial collision check
        TrajectoryHitVO GCollisionVO;
        var GTimedHitVos = new List<TrajectoryHitVO>();
        // d serves as the flight time for the check and is cut to the hit time on a hit.
        if (DoLinearCollisionCheck(projectileVo, nearCompVelocity, startPoint, Z, d, out GCollisionVO, GTimedHitVos))
            d = GCollisionVO.HitTime;
        
        return new LinearTrajectory(
            new TrajectoryVO(projectileVo, startPoint, Z, nearCompVelocity, d, Zr, startPoint.y, 0f, nearCompVelocity.y, gy,(projectileVo.Drag > 0)), 
            GCollisionVO,
            GTimedHitVos);
    }

    /// <summary>
    /// Create <see cref="FlatGroundRollTrajectory"/> without explicit target and with a specific launch velocity.
    /// </summary>
    /// <param name="projectileVo"><see cref="ProjectileVO"/>Launch velocity.</param>
    /// <param name="startPoint"><see cref="Vector3"/>Start position.</param>
    /// <param name="launchDirection"><see cref="Vector3"/>Launch direction.</param>
    /// <param name="launchVelocity"><see cref="float"/>Launch velocity.</param>
    /// <returns></returns>
    public static Trajectory CreateFlatGroundRollFreeTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity)
    {
        float gy = TrajectoryPhysics.GroundY;
        float g = Mathf.Abs(Physics.gravity.y);

        // Speed is clamped to at least 0.1 before the vertical part is dropped, so a steep launch
        // direction keeps only its horizontal share of that speed.
        Vector3 BVNorm = launchDirection.normalized;
        Vector3 BV = BVNorm * Mathf.Max(0.1f, launchVelocity);
        BV.y = 0f;

        float Bs = Mathf.Sqrt(BV.x * BV.x + BV.z * BV.z);
        // u·g is a constant deceleration, with u made of Friction plus one minus Drag/Mass. t is
        // the time for speed Bs to reach zero and d the stopping distance, Bs²/(2·u·g). With Bs
        // 10, Friction 0.5, Drag 0, Mass 1 and g 9.81: u = 1.5, t ≈ 0.680 s and d ≈ 3.40. u must
        // be positive for a positive stop time.
        float u = projectileVo.Friction + (1f - (projectileVo.Drag / projectileVo.Mass));
        float t = Bs / (u * g);
        float d = Bs * t - 0.5f * u * g * t * t;

        // The stop point lies along the horizontal launch direction at the start height. The roll
        // gets no collision check and no hit data.
        Vector3 Z = new(startPoint.x + BV.normalized.x * d, startPoint.y, startPoint.z + BV.normalized.z * d);

        return new FlatGroundRollTrajectory(
            new TrajectoryVO(projectileVo, 
            startPoint,
            Z,
            BV,
            t, 
            d, 
            startPoint.y, 
            0f, 
            0f, 
            gy,
            false));
    }
}
