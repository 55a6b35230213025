/*
 * Sends each player to its serve-defence post by appending that post's position to SetPath only
 * when it is missing, so repeated calls add no duplicates. It also turns the player at once to
 * match the post's rotation. Formation dispatches on role and returns false in every case.
 */
using UnityEngine;

public class FormationDefenceServe : MonoBehaviour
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

		_char.transform.eulerAngles = tekongPos.eulerAngles;
	}

	public void Striker(CharacterController _char)
	{
		if (!_char.SetPath.Contains(strikerPos.position))
		{
			_char.SetPath.Add(strikerPos.position);
		}

		_char.transform.eulerAngles = strikerPos.eulerAngles;
	}

	public void Feeder(CharacterController _char)
	{
		if (!_char.SetPath.Contains(feederPos.position))
		{
			_char.SetPath.Add(feederPos.position);
		}

		_char.transform.eulerAngles = feederPos.eulerAngles;
	}
}
