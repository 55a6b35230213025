/*
 * Places the AI-controlled players during a defensive counter by rewriting the last waypoint of
 * each CharacterController's SetPath. Formation dispatches on role to Tekong, Striker or Feeder.
 * The tekong and feeder routines leave the main character alone. For the AI player they choose one
 * of the two posts' x, trading posts as the main character crosses a quarter of a post's x, and
 * pull its z to the main character's. The striker tracks BallPosition, which callers set before
 * each call, while _setPath and _newX are scratch values overwritten on every call.
 */
using UnityEngine;

public class FormationDefenceCounter : MonoBehaviour
{
	public Transform tekongPos;
	public Transform strikerPos;
	public Transform strikerPos2;
	public Transform strikerPos3;
	public Transform feederPos;
	public Transform demoBallPos;

	/// <summary>
	/// Scratch copy of the last waypoint. Vector3 is a struct, so changes only take effect once it
	/// is written back into SetPath.
	/// </summary>
	private Vector3 _setPath;
	private float _newX;

	/// <summary>
	/// Read by Striker to place the striker, so set it before calling Formation or MoveToDefualt to
	/// get a current result.
	/// </summary>
	public Vector3 BallPosition = new Vector3();

	/// <summary>
	/// Returns false on every path; an unmatched role changes nothing.
	/// </summary>
	public bool Formation(CharacterController _char, CharacterController _mainCharacter)
	{
		if (_char.Role == CharacterRole.TEKONG)
		{
			Tekong(_char, _mainCharacter);				
			return false;
		}
		else if (_char.Role == CharacterRole.STRIKER)
		{
			Striker(_char);
			return false;
		}
		else if (_char.Role == CharacterRole.FEEDER)
		{
			Feeder(_char, _mainCharacter);
			return false;
		}

		return false;
	}

	public void MoveToDefualt(CharacterController _mainCharacter)
	{
		if (_mainCharacter.Role == CharacterRole.STRIKER)
		{
			Striker(_mainCharacter);
		}
		else
		{
			MainMoveToDefualt(_mainCharacter);
		}
	}

	/// <summary>
	/// Snaps the last waypoint to whichever post is nearer, and on a tie the tekong post wins.
	/// SetPath must hold at least one entry.
	/// </summary>
	public void MainMoveToDefualt(CharacterController _mainCharacter)
	{
		if (Vector3.Distance(_mainCharacter.transform.position, tekongPos.position) <= Vector3.Distance(_mainCharacter.transform.position, feederPos.position))
		{
			_mainCharacter.SetPath[_mainCharacter.SetPath.Count - 1] = tekongPos.position;
		}
		else
		{
			_mainCharacter.SetPath[_mainCharacter.SetPath.Count - 1] = feederPos.position;
		}
	}

	/// <summary>
	/// Requires a non-empty SetPath on _char. When the main character is not the feeder, the AI
	/// tekong simply keeps the tekong post's x.
	/// </summary>
	public void Tekong(CharacterController _char, CharacterController _mainCharacter)
	{
		if (_char != _mainCharacter)
		{
			_setPath = _char.SetPath[_char.SetPath.Count - 1];
			if (_mainCharacter.Role != CharacterRole.FEEDER)
			{
				_setPath.x = tekongPos.position.x;
			}
			else
			{
				// With the main character as feeder, the two trade posts. If tekongPos.x is 8, a
				// main x above 2 sends this player to the feeder x, and PLAYER_2 mirrors each
				// comparison for the opposite side.
				if (_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_1)
				{
					if (_mainCharacter.transform.position.x > tekongPos.position.x * .25f)
					{
						_setPath.x = feederPos.position.x;
					}
					else if (_mainCharacter.transform.position.x < feederPos.position.x * .25f)
					{
						_setPath.x = tekongPos.position.x;
					}
					else if (_setPath.x != tekongPos.position.x && _setPath.x != feederPos.position.x)
					{
						if (_mainCharacter.transform.position.x > 0f)
						{
							_setPath.x = feederPos.position.x;
						}
						else
						{
							_setPath.x = tekongPos.position.x;
						}
					}
				}
				else if(_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_2)
				{
					if (_mainCharacter.transform.position.x < tekongPos.position.x * .25f)
					{
						_setPath.x = feederPos.position.x;
					}
					else if (_mainCharacter.transform.position.x > feederPos.position.x * .25f)
					{
						_setPath.x = tekongPos.position.x;
					}
					else if (_setPath.x != tekongPos.position.x && _setPath.x != feederPos.position.x)
					{
						if (_mainCharacter.transform.position.x < 0f)
						{
							_setPath.x = feederPos.position.x;
						}
						else
						{
							_setPath.x = tekongPos.position.x;
						}
					}
				}	
			}
			// z follows the main character only when they are more than one unit apart, so small
			// gaps are left alone.
			if (Mathf.Abs(_char.transform.position.z - _mainCharacter.transform.position.z) > 1)
			{
				_setPath.z = _mainCharacter.transform.position.z;
			}
			_char.SetPath[_char.SetPath.Count - 1] = _setPath;
		}
	}

	public void Striker(CharacterController _char)
	{
		// x is halfway between strikerPos3 and the ball. With strikerPos3.x at 4 and
		// BallPosition.x at -2, (-2-4)*0.5+4 gives 1, while y is fixed at 0 and z stays at
		// strikerPos3.
		_newX = (BallPosition.x - strikerPos3.position.x) * .5f;
		_newX += strikerPos3.position.x;

		// Unlike Tekong and Feeder, an empty path is handled here by adding the waypoint.
		if (_char.SetPath.Count > 0)
		{
			_char.SetPath[_char.SetPath.Count - 1] = new Vector3(_newX, 0, strikerPos3.transform.position.z);
		}
		else
		{
			_char.SetPath.Add(new Vector3(_newX, 0, strikerPos3.transform.position.z));
		}
	}

	/// <summary>
	/// Mirror of Tekong with the posts swapped. If the main character is not the tekong, the AI
	/// feeder keeps the feeder post's x; otherwise the same quarter-of-post thresholds and
	/// middle-band rule pick the post.
	/// </summary>
	public void Feeder(CharacterController _char, CharacterController _mainCharacter)
	{
		if (_char != _mainCharacter)
		{
			_setPath = _char.SetPath[_char.SetPath.Count - 1];
			if (_mainCharacter.Role != CharacterRole.TEKONG)
			{
				_setPath.x = feederPos.position.x;
			}
			else
			{
				if (_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_1)
				{
					if (_mainCharacter.transform.position.x < feederPos.position.x * .25f)
					{
						_setPath.x = tekongPos.position.x;
					}
					else if (_mainCharacter.transform.position.x > tekongPos.position.x * .25f)
					{
						_setPath.x = feederPos.position.x;
					}
					else if (_setPath.x != tekongPos.position.x && _setPath.x != feederPos.position.x)
					{
						if (_mainCharacter.transform.position.x < 0f)
						{
							_setPath.x = tekongPos.position.x;
						}
						else
						{
							_setPath.x = feederPos.position.x;
						}
					}
				}
				else if(_mainCharacter.SetPlayerSlot == PlayerSlot.PLAYER_2)
				{
					if (_mainCharacter.transform.position.x > feederPos.position.x * .25f)
					{
						_setPath.x = tekongPos.position.x;
					}
					else if (_mainCharacter.transform.position.x < tekongPos.position.x * .25f)
					{
						_setPath.x = feederPos.position.x;
					}
					else if (_setPath.x != tekongPos.position.x && _setPath.x != feederPos.position.x)
					{
						if (_mainCharacter.transform.position.x > 0f)
						{
							_setPath.x = tekongPos.position.x;
						}
						else
						{
							_setPath.x = feederPos.position.x;
						}
					}
				}	
			}
			if (Mathf.Abs(_char.transform.position.z - _mainCharacter.transform.position.z) > 1)
			{
				_setPath.z = _mainCharacter.transform.position.z;
			}

			_char.SetPath[_char.SetPath.Count - 1] = _setPath;
		}
	}
}
