/*
 * On Awake, places frequency copies of each item at even steps along the spline, parented to this
 * object and optionally facing along the curve.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour {

	public BezierSpline spline;

	public int frequency;

	public bool lookForward;

	public Transform[] items;

	void Awake () {
		if (frequency <= 0 || items == null || items.Length == 0) {
			return;
		}
		float stepSize = frequency * items.Length;
		// A loop divides by the count so the last copy does not land on the start again; an open
		// spline divides by count - 1 so the copies span 0 to 1, e.g. 6 copies step by 0.2.
		if (spline.Loop || stepSize == 1f) {
			stepSize = 1f / stepSize;
		}
		else {
			stepSize = 1f / (stepSize - 1f);
		}
		int p = 0;
		for (int f = 0; f < frequency; f++) {
			for (int i = 0; i < items.Length; i++) {
				Transform item = Instantiate(items[i]);
				Vector3 position = spline.GetPoint(p * stepSize);
				item.transform.localPosition = position;
				if (lookForward) {
					item.transform.LookAt(position + spline.GetDirection(p * stepSize));
				}
				item.transform.parent = transform;
				p++;
			}
		}
	}
}
