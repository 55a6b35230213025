/*
 * Puzzle categories; NONE is 0, followed by coin, team, stadium and effect.
 */
using UnityEngine;
using Galretix.Framework.Resources;
using Galretix.Framework.Util;

public enum PuzzleType {
	NONE,
	COIN,
	TEAM,
	STADIUM,
	EFFECT
}
