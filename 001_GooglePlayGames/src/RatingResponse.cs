/*
 * Answer to a rating prompt: Never 0, Rate 1, Later 2.
 */
using Galretix.Framework.Util;
using Galretix.Framework.Resources;
using UnityEngine;

public enum RatingResponse
{
	Never = 0,
	Rate = 1,
	Later = 2
}
