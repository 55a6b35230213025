/*
 * Base for the map's level nodes: it handles selection callbacks, a pulsing active marker, and
 * where paths attach. Each node has an ellipse sized by radii, with connector points chosen by
 * connectionType. ClosestConnectionPoint gives the point where a path should join. OnDrawGizmos
 * draws the ellipse and connectors in the editor while not playing. Subclasses supply how a node
 * shows level data, locks and unlocks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class PlayerProgressNode : MonoBehaviour {
	// static variables
	const int GIZMO_RESOLUTION = 30;
	const int CONNECTOR_SIZE = 1;
    const float ACTIVE_EFFECT_PULSE_DURATION = 1;

	// instance enums

	private enum ConnectionType {
		Any,
		Horizontal,
		Vertical,
		HorizontalVertical
	}

	// class properties

	[SerializeField] public string name;
	[SerializeField] public int id;

	// instance properties
    [SerializeField] private bool useSnappingTool = true;
    [SerializeField] private Vector2 radii = new Vector2(1, 1);
	[SerializeField] protected Image activeEffect;
    /// <summary>
    /// Any attaches anywhere on the ellipse; the other types allow only the ends of its horizontal
    /// and/or vertical axes.
    /// </summary>
    [SerializeField] ConnectionType connectionType;

    // instance variables
	Action<int> OnSelectedCallback;

	LTDescr activePulseTween;

    public Vector2 Radii {
        get {
            return radii;
        }
    }

    public bool UseSnappingTool {
        get {
            return useSnappingTool;
        }
    }

	// private instance methods

	void OnDrawGizmos() {
		if (!Application.isEditor || Application.isPlaying) return;
		if (!useSnappingTool) return;
		if (radii.x <= 0 || radii.y <= 0) return;

		var prev_color = Gizmos.color;

		Gizmos.color = Color.white;

		var pos = this.transform.position;
		var incr = 2.0f * Mathf.PI / GIZMO_RESOLUTION;

		float prev_x = 0.0f; 
		float prev_y = 0.0f;

		// 30 segments need 31 points; the last point repeats the first and closes the ellipse.
		for (var i = 0; i < GIZMO_RESOLUTION + 1; i++) {
			var x = Mathf.Cos (incr * i) * radii.x;
			var y = Mathf.Sin (incr * i) * radii.y;
			
			if (i == 0) {
				prev_x = x; prev_y = y;
			} else {
				Gizmos.DrawLine (pos + new Vector3 (prev_x, prev_y), pos + new Vector3 (x, y));
				prev_x = x; prev_y = y;
			}
		}

		Gizmos.color = Color.green;

		var up = Vector3.up * radii.y;
		var right = Vector3.right * radii.x;

        if (connectionType == ConnectionType.Horizontal || connectionType == ConnectionType.HorizontalVertical) {
			DrawConnectorPoint (pos + right);
			DrawConnectorPoint (pos - right);
		}

        if (connectionType == ConnectionType.Vertical || connectionType == ConnectionType.HorizontalVertical) {
			DrawConnectorPoint (pos + up);
			DrawConnectorPoint (pos - up);
		}

		Gizmos.color = prev_color;
	}

	void DrawConnectorPoint(Vector3 pos) {
		var up = Vector3.up * CONNECTOR_SIZE * 0.5f;
		var right = Vector3.right * CONNECTOR_SIZE * 0.5f;

		Gizmos.DrawLine (pos - up, pos + up);
		Gizmos.DrawLine (pos - right, pos + right);
	}

	// public instance methods

	public Vector3 ClosestConnectionPoint(Vector3 pos) {
		var result = pos;
		var ownPos = this.transform.position;

        if (connectionType == ConnectionType.Any) {
			var delta = pos - ownPos;

			// Vector2.Angle is unsigned (0–180°), so the sign of delta.y picks the lower half for
			// sin; cosine is even, so the sign on x changes nothing. Example: a point straight
			// below gives 90°, negated to −90°, which lands at the bottom of the ellipse.
			result.x = ownPos.x + Mathf.Cos (Mathf.Sign (delta.x) * Vector2.Angle (Vector2.right, delta) * Mathf.Deg2Rad) * radii.x;
			result.y = ownPos.y + Mathf.Sin (Mathf.Sign (delta.y) * Vector2.Angle (Vector2.right, delta) * Mathf.Deg2Rad) * radii.y;
		} else {
			// Picks the nearest fixed point by squared distance; ConnectionPoints is null only for
			// Any, which takes the other branch.
			var points = ConnectionPoints;
			var min_sq_magnitude = float.MaxValue;

			foreach (var p in points) {
				var dif = (p - pos).sqrMagnitude;

                if (dif < min_sq_magnitude) {
					min_sq_magnitude = dif;
					result = p;
				}
			}
		}

		return result;
	}

	Vector3[] ConnectionPoints {
		get {
			var ownPos = this.transform.position;

            if (connectionType == ConnectionType.Any) {
				return null;
			}

			int length = 2;

            if (connectionType == ConnectionType.HorizontalVertical) {
				length = 4;
			}

			var points = new Vector3[length];
			var index = 0;
			var up = Vector3.up * radii.y;
			var right = Vector3.right * radii.x;

            if (connectionType == ConnectionType.Horizontal || connectionType == ConnectionType.HorizontalVertical) {
				points[index++] = ownPos + right;
				points[index++] = ownPos - right;
			}

            if (connectionType == ConnectionType.Vertical || connectionType == ConnectionType.HorizontalVertical) {
				points[index++] = ownPos + up;
				points[index++] = ownPos - up;
			}

			return points;
		}
	}

	public abstract void Invalidate(LevelData levelData, int rating = 0);
	public abstract void Lock();
	public abstract void Unlock(bool isInstant, Action onCompleteCallback = null);

	public void RegisterOnSelectedCallback(Action<int> callback) {
		// Removing first keeps a callback from being registered twice.
		OnSelectedCallback -= callback;
		OnSelectedCallback += callback;
	}

	public void DeRegisterOnSelectedCallback(Action<int> callback) {
		OnSelectedCallback -= callback;
	}

	public virtual void OnSelected() {
		if (OnSelectedCallback != null) {
			OnSelectedCallback (id);
		}
	}

	public virtual void MarkAsActive (bool state) {
		if (activeEffect != null) {
			// Cancels any running pulse so two tweens never compete over the alpha.
			if (activePulseTween != null) {
				activePulseTween.cancel ();
				activePulseTween = null;
			}

			var c = activeEffect.color;
			c.a = state ? 1 : 0;
			activeEffect.color = c;

			if (state) {
				// Active nodes start fully opaque and ping-pong toward transparent over one
				// second; inactive ones are left hidden.
				activePulseTween = LeanTween.alpha (activeEffect.rectTransform, 0, ACTIVE_EFFECT_PULSE_DURATION);
				activePulseTween.setLoopPingPong ();
			}
		}
	}
}
