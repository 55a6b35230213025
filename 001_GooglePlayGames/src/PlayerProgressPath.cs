/*
 * Holds the ordered segments of one map path and reveals them either instantly or one by one from
 * a coroutine. An optional callback reports each segment's position as it lights.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class PlayerProgressPath : MonoBehaviour {
	// constant variables

	public const float REVEAL_INTERVAL = 0.4f;
	public const float COMPONENT_DISTANCE = 50;
	public const float COMPONENT_DISTANCE_SQR = 2500;

	// class properties

	public List<PlayerProgressPathComponent> Components {
		get {
			return pathComponents;
		}
	}

	// instance variables

    [SerializeField] List<Vector3> splinePoints;
    [SerializeField] List<PlayerProgressPathComponent> pathComponents;
    [SerializeField] PlayerProgressPathComponent componentPrefab;
    [SerializeField] int componentCount;
    [SerializeField] Vector3 endPoint;
    [SerializeField] bool isCapStart = true;
    [SerializeField] bool isCapEnd = true;

	// public instance methods

	public void Reveal(Action onCompleteCallback, Action<Vector3> onUpdateCallback = null, bool isInstant = false) {
		if (isInstant) {
			foreach(var item in pathComponents) {
				item.Reveal (isInstant);
			}

			if (onCompleteCallback != null) {
				onCompleteCallback ();
			}
		} else {
			StartCoroutine (DoRevealSequence (onCompleteCallback, onUpdateCallback));
		}
	}

	public void Hide () {
		foreach(var item in pathComponents) {
			item.Hide ();
		}
	}

	// coroutines

	IEnumerator DoRevealSequence(Action onCompleteCallback, Action<Vector3> onUpdateCallback = null) {
		var i = 0;

		// Runs Count + 1 times, so there is one last REVEAL_INTERVAL wait after the final segment
		// before completion; an empty path still waits once.
		while (i <= pathComponents.Count) {
			if (i < pathComponents.Count) {
                pathComponents [i].Reveal (false);
				if (onUpdateCallback != null) {
					onUpdateCallback (pathComponents [i].transform.position);
				}
			}

			yield return new WaitForSeconds (REVEAL_INTERVAL);

			i++;
		}

		if (onCompleteCallback != null) {
			onCompleteCallback ();
		}
	}
}
