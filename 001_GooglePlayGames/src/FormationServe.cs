/*
 * Lines players up for a serve by appending each role's post position to SetPath when it is
 * absent. Formation dispatches on role and always returns false, and the striker and feeder are
 * also turned to face the tekong post.
 */
using UnityEngine;

public class FormationServe : MonoBehaviour
{		
	public Transform tekongPos;	
	public Transform strikerPos;
	public Transform feederPos;

	public bool Formation(CharacterController _char)
	{
		if (_char.Role == CharacterRole.TEKONG)
		{
			Tekong(_char);				
			return false;
		}
		else if (_char.Role == CharacterRole.STRIKER)
		{
			Striker(_char);
			return false;
		}
		else if (_char.Role == CharacterRole.FEEDER)
		{
			Feeder(_char);
			return false;
		}

		return false;
	}

	public void Tekong(CharacterController _char)
	{
		if (!_char.SetPath.Contains(tekongPos.position))
		{
			_char.SetPath.Add(tekongPos.position);
		}
	}

	public void Striker(CharacterController _char)
	{
		if (!_char.SetPath.Contains(strikerPos.position))
		{
			// The striker's path is cleared first, so it goes straight to its post instead of
			// finishing earlier waypoints.
			_char.SetPath.Clear();
			_char.SetPath.Add(strikerPos.position);
		}

		// The look target keeps the player's own y, so the player turns only around the vertical
		// axis.
		_char.transform.LookAt(new Vector3(tekongPos.position.x, _char.transform.position.y, tekongPos.position.z));
	}

	public void Feeder(CharacterController _char)
	{
		if (!_char.SetPath.Contains(feederPos.position))
		{
			_char.SetPath.Add(feederPos.position);
		}

		_char.transform.LookAt(new Vector3(tekongPos.position.x, _char.transform.position.y, tekongPos.position.z));
	}
}
