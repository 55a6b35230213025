/*
 * For the last level, shows the trophy shade while it is unrated, then lets the base node do the
 * rest.
 */
using UnityEngine;

public class FinalLevelProgressNode : LevelProgressNode
{
	[SerializeField]
	private GameObject trophyShade;

	public override void Invalidate(LevelData data, int rating = 0)
	{
		if (data != null && data.isLast)
		{
			this.trophyShade.SetActive(rating <= 0);
		}
		base.Invalidate(data, rating);
	}
}
