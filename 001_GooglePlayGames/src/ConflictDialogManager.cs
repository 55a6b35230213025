/*
 * Holds the conflict dialog, initialises it once in Awake, and forwards ShowDialog calls to it,
 * with the dismiss callback defaulting to null.
 */
using System;
using UnityEngine;

public class ConflictDialogManager : MonoBehaviour {

	[SerializeField]
	private ConflictDialog conflictDialog;

	private void Awake() {
		conflictDialog.Init();
	}

	public void ShowDialog(GameProgress local, GameProgress remote, Action<bool> onResponseCallback, Action onDismissCallback = null) {
		conflictDialog.Show(local, remote, onResponseCallback, onDismissCallback);
	}

}
