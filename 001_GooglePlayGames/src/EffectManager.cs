using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ball's effects in a match, from each side's effect package: the trail of the side that kicked the ball last,
/// its hit effect where the kick starts and its ground impact where the ball lands; and each side's overlay
/// picture, laid over the shared picture of the match. A kick is a new flight of the ball; it is the side of the
/// court (the net at z = 0, PLAYER_1 on the near half) it starts from that kicked.
/// </summary>
public class EffectManager : MonoBehaviour
{
    private const string OverlayPath = "UI/Overlay/";

    private readonly Dictionary<PlayerSlot, EffectPackages> packages = new Dictionary<PlayerSlot, EffectPackages>();
    private readonly Dictionary<PlayerSlot, GameObject> trails = new Dictionary<PlayerSlot, GameObject>();
    private BallController ballController;
    private Trajectory lastFlight;
    private PlayerSlot lastSide;
    private GameObject hitEffect;
    private GameObject groundEffect;

    /// <summary>
    /// Gives the side the package's effects on the ball (the trail is put on it, shown while the side has the ball)
    /// and its overlay picture.
    /// </summary>
    public void LoadEffectPackages(EffectPackages effectPackages, Transform ball, PlayerSlot slot)
    {
        packages[slot] = effectPackages;
        if (effectPackages.OverlaySprite == null && !string.IsNullOrEmpty(effectPackages.OverlayEffect))
        {
            effectPackages.OverlaySprite = Resources.Load<Sprite>(OverlayPath + effectPackages.OverlayEffect);
        }
        if (effectPackages.BallTravelPrefab != null)
        {
            trails[slot] = Instantiate(effectPackages.BallTravelPrefab);
            trails[slot].transform.SetParent(ball, false);
            trails[slot].SetActive(false);
        }
        if (ballController == null)
        {
            ballController = Array.Find(FindObjectsOfType<BallController>(), c => c.Ball.transform == ball);
            ballController.OnCollision += OnBallCollision;
        }
    }

    /// <summary>
    /// The side's overlay picture, or null when its package has none.
    /// </summary>
    public Sprite CheckOverlay(PlayerSlot slot)
    {
        EffectPackages package;
        return packages.TryGetValue(slot, out package) ? package.OverlaySprite : null;
    }

    private void Update()
    {
        Trajectory flight = ballController != null ? ballController.Trajectory : null;
        if (flight == null || flight == lastFlight)
        {
            return;
        }
        lastFlight = flight;
        Vector3 kick = flight.GetPosition(0f);
        lastSide = kick.z < 0f ? PlayerSlot.PLAYER_1 : PlayerSlot.PLAYER_2;
        foreach (KeyValuePair<PlayerSlot, GameObject> trail in trails)
        {
            trail.Value.SetActive(trail.Key == lastSide);
        }
        EffectPackages package;
        if (packages.TryGetValue(lastSide, out package))
        {
            hitEffect = Spawn(package.HitEffectPrefab, hitEffect, kick);
        }
    }

    private void OnBallCollision(object sender, BallCollisionEventArgs e)
    {
        EffectPackages package;
        if (e.ColliderType == BallColliderType.Ground && packages.TryGetValue(lastSide, out package))
        {
            groundEffect = Spawn(package.GroundImpactPrefab, groundEffect, e.Position);
        }
    }

    /// <summary>
    /// Replaces the previous copy of an effect with a new one at the position.
    /// </summary>
    private static GameObject Spawn(GameObject prefab, GameObject previous, Vector3 position)
    {
        Destroy(previous);
        return prefab != null ? Instantiate(prefab, position, Quaternion.identity) : null;
    }
}
