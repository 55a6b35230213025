/*
 * Shows the new-game-plus state once the game is cleared and the hard-reset state otherwise;
 * exactly one of them is active.
 */
using UnityEngine;

public class MapResetButton : MonoBehaviour {

	[SerializeField]
	private GameObject hardResetState;

	[SerializeField]
	private GameObject newGamePlusState;

	public void Invalidate(bool isClearGame)
	{
		this.hardResetState.SetActive(!isClearGame);
		this.newGamePlusState.SetActive(isClearGame);
	}
}
