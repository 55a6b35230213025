/*
 * Rates an action; Fair (2) is numbered above Good (1).
 */
using UnityEngine;

public enum ActionRating
{
	Bad = 0,
	Good = 1,
	Fair = 2,
	Perfect = 3
}
