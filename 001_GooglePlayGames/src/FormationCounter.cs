/*
 * Formation returns true for the Tekong and Feeder and false for the Striker. For the Striker, it
 * rewrites the last point of the striker's path to one of two fixed spots, depending on where the
 * main character stands.
 */
using UnityEngine;

public class FormationCounter : MonoBehaviour
{
	public Transform strikerPos;
	public Transform strikerPos2;
	public Transform strikerPos3;


	float _distanceA;
	float _distanceB;

	public bool Formation( CharacterController _char , CharacterController _mainCharacter)
	{
		if ( _char.Role == CharacterRole.TEKONG )
		{
			return true;
		}
		else if ( _char.Role == CharacterRole.STRIKER)
		{
			Striker(_char , _mainCharacter);
			return false;
		}
		else if ( _char.Role == CharacterRole.FEEDER)
		{
			return true;
		}
		return false;
	}

	public void Striker( CharacterController _char , CharacterController _mainCharacter )
	{
		_distanceA = Vector3.Distance(strikerPos.position , _mainCharacter.transform.position);
		_distanceB = Vector3.Distance(strikerPos.position , _char.transform.position);

		// Uses strikerPos only when the main character is farther from it than the striker and
		// more than three of its sizes away, for example beyond 1.5 for a size of 0.5. SetPath
		// must not be empty.
		if ( _distanceA > _distanceB && _distanceA > _mainCharacter.GameObjectSize * 3)
		{
			_char.SetPath[_char.SetPath.Count - 1]  = strikerPos.position;
		}
		else
		{
			_char.SetPath[_char.SetPath.Count - 1]  = strikerPos3.position;
		}
	}
}
