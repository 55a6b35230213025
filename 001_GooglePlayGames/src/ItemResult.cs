/*
 * Outcome of a draw: Earned, Completed when the last piece lands, or Failed.
 */
using UnityEngine;
using Galretix.Framework.Resources;
using Galretix.Framework.Util;

public enum ItemResult
{
	Earned,
	Completed,
	Failed
}
