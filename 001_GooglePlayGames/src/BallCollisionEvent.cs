/*
 * Five ball-contact outcomes, from net and pole hits to court landings.
 */
using UnityEngine;
using Galretix.Framework.Resources;

public enum BallCollisionEvent
{
	OnHitNet,
	OnHitUnderNet,
	OnHitPole,
	OnHitInnerCourt,
	OnHitOuterCourt
}
