/*
 * Shows a local and a remote GameProgress side by side and reports which one the player keeps.
 * Show fills both columns, stores the response callback and opens the dialog. A tap on either
 * choice closes the dialog and invokes the callback once, with true meaning local.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConflictDialog : DialogBehaviour {

	[SerializeField]
	private Text localCoin;
	[SerializeField]
	private Text localItems;
	[SerializeField]
	private Text localPieces;

	[SerializeField]
	private Text remoteCoin;
	[SerializeField]
	private Text remoteItems;
	[SerializeField]
	private Text remotePieces;

	private Action<bool> onResponseCallback;

	public void Show(GameProgress local, GameProgress remote, Action<bool> onResponseCallback, Action onDismissCallback) {
		PopulateData(local, remote);

		// Each Show replaces the callback, so one left by a dismissal without a choice never
		// fires with the new one.
		this.onResponseCallback = onResponseCallback;
		Show(onDismissCallback);
	}

	/// <summary>
	/// isLocal is passed straight to the callback, which is cleared after the call, so a second tap
	/// does nothing.
	/// </summary>
	public void OnTapSaveSelection(bool isLocal) {
		Close ();
		if (onResponseCallback != null) {
			onResponseCallback (isLocal);
			onResponseCallback = null;
		}
	}

	#region Private Methods

	private void PopulateData(GameProgress local, GameProgress remote) {
		GameProgress source = local;

		Text coinText = localCoin;
		Text itemText = localItems;
		Text pieceText = localPieces;

		// Runs twice: pass 0 fills the local texts from local, and pass 1 switches both source and
		// targets to remote.
		for (int i = 0; i < 2f; i++) {
			if (i == 1) {
				source = remote;

				coinText = remoteCoin;
				itemText = remoteItems;
				pieceText = remotePieces;
			}

			coinText.text = source.Coins.ToString();
			// Both columns use local's totals as the denominator, e.g. remote with 4 unlocked
			// items against local TotalItems 10 shows "4/10".
			itemText.text = string.Format("{0}/{1}", source.TotalUnlockItems, local.TotalItems);
			pieceText.text = string.Format("{0}/{1}", source.TotalUnlockPieces, local.TotalPieces);
		}
	}

	#endregion

}
