/*
 * Three Bezier control-point modes, Free, Aligned and Mirrored, valued 0 to 2.
 */
using UnityEngine;

public enum BezierControlPointMode {
	Free,
	Aligned,
	Mirrored
}
