/*
 * Moves this object along the spline over duration seconds, stopping at the end, wrapping back to
 * the start or ping-ponging according to mode, and optionally facing along the curve.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour {
	
	public BezierSpline spline;
	
	public float duration;
	
	public bool lookForward;

	public SplineWalkerMode mode;

	private float progress;
	
	private bool goingForward = true;
	
	void Update () {
		if (goingForward) {
			progress += Time.deltaTime/duration;
			if (progress > 1f) {
				switch (mode)
				{
				    case SplineWalkerMode.Once:
					progress = 1f;
					break;	
					
					case SplineWalkerMode.Loop:
					progress -= 1f;
					break;
						
					default:
					// Reflects the overshoot, so progress 1.1 becomes 0.9 on the way back.
					progress = 2f - progress;
					goingForward = false;
					break;
				}
			}
		} else {
			progress -= Time.deltaTime/duration;
			if (progress < 0f) {
				progress = -progress;
				goingForward = true;
			}
		}
		Vector3 position = spline.GetPoint(progress);
		transform.localPosition = position;
		if (lookForward) {
			transform.LookAt(position + spline.GetDirection(progress));
		}
	}
}
